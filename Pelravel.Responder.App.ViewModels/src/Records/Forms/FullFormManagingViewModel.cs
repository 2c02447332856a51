/*
 * Hosts one child form view model and swaps it whenever the form's state changes: read-only forms
 * get FormReadOnlyViewModel and all other states get FormExpandedViewModel. The Current setter
 * drives the child's lifecycle: the old child is navigated from and destroyed, then the new one
 * receives OnNavigatedTo with the parameters saved at this view model's own navigation. State
 * change events are marshalled to the UI dispatcher before UpdateCurrent runs.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    public class FullFormManagingViewModel : BaseNavigationViewModel
    {
        private readonly IServiceProvider _serviceProvider;

        private IForm _form;
        private BaseNavigationViewModel _current;
        private NavigationParameters _params;

        public FullFormManagingViewModel(ILogger<FullFormManagingViewModel> logger, IUiContext uiContext,
            IServiceProvider serviceProvider)
            : base(logger, uiContext)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Null when nothing is shown or the current child does not implement IFormViewModel.
        /// </summary>
        public IFormViewModel Form => Current as IFormViewModel;

        public BaseNavigationViewModel Current
        {
            get => _current;
            private set
            {
                // The old child is captured before SetProperty overwrites the field, so it can be
                // torn down after the swap.
                var old = _current;

                if (SetProperty(ref _current, value))
                {
                    old?.OnNavigatingFrom(Region);
                    old?.Destroy();
                    // Uses _params, so _params must be set before Current is assigned.
                    _current?.OnNavigatedTo(Region, _params);
                }
            }
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Destroys any child from an earlier navigation before the new parameters are stored;
            // assigning null navigates nothing to.
            Current = null;
            if (_form != null)
            {
                _form.FormStateChanged -= ModelOnFormStateChanged;
            }
            _params = p;
            _form = p.Get<IForm>("form");
            _form.FormStateChanged += ModelOnFormStateChanged;
            UpdateCurrent();
        }

        public override void OnNavigatingFrom(IRegion region)
        {
            base.OnNavigatingFrom(region);
            Current?.OnNavigatingFrom(region);
        }

        private void ModelOnFormStateChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateCurrent);
        }

        private void UpdateCurrent()
        {
            if (_form.IsReadOnly())
            {
                // A child of the matching type is kept, so repeated state events without a mode
                // change rebuild nothing; a new child is resolved from the container only on a
                // real switch.
                if (Current is not FormReadOnlyViewModel)
                {
                    Current = _serviceProvider.GetRequiredService<FormReadOnlyViewModel>();
                }
            }
            else if (Current is not FormExpandedViewModel)
            {
                Current = _serviceProvider.GetRequiredService<FormExpandedViewModel>();
            }
        }

        public override void Destroy()
        {
            if (_form != null)
            {
                _form.FormStateChanged -= ModelOnFormStateChanged;
            }

            // The child is destroyed through the field rather than the setter, so it gets no
            // OnNavigatingFrom call here.
            _current?.Destroy();

            base.Destroy();
        }
    }
}

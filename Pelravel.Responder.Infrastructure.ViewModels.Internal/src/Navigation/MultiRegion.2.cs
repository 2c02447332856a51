/*
 * A region that keeps one live view model per type and switches between them instead of keeping a
 * history. Navigate reuses the first stored instance of the requested type, or resolves and stores
 * a new one, then makes it Current and passes it the parameters. Leaving a view model only
 * notifies it, so its state survives until ClearRegion destroys and drops all of them. GoBack is
 * not supported and throws.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Navigation
{
    public class MultiRegion : BaseRegion, IMultiRegion
    {
        private readonly ObservableCollection<IViewModel> _viewModels;

        public ICollection<IViewModel> ViewModels => _viewModels;

        public MultiRegion(IServiceProvider services, string name) : base(services, name, new RegionCreationOptions(false, false))
        {
            _viewModels = new ObservableCollection<IViewModel>();
        }

        public override void GoBack()
        {
            throw new NotSupportedException();
        }

        public override void Navigate<T>()
        {
            Navigate<T>(new NavigationParameters());
        }

        public override void Navigate<T>(NavigationParameters param)
        {
            // Example: navigating to A, then B, then A again resolves A and B once each, and the
            // second visit returns the stored A.
            T viewModel = FindViewModel<T>() ??
                          CreateViewModel<T>();

            NavigateViewModel(viewModel, param);
        }

        private void NavigateViewModel<T>(T viewModel, NavigationParameters parameters = null) where T : IViewModel
        {
            Current = viewModel;
            if (viewModel is INavigationAware aware)
            {
                // OnNavigatedTo runs after Current is set and always receives a non-null parameter
                // object.
                aware.OnNavigatedTo(this, parameters ?? new NavigationParameters());
            }
        }

        protected override void OnCurrentChanging(IViewModel navigationFrom)
        {
            // There is no Destroy here, unlike in Region, because the instance stays in
            // _viewModels for reuse.
            if (navigationFrom is INavigationAware from)
            {
                from.OnNavigatingFrom(this);
            }
        }

        protected override void OnCurrentChanged(IViewModel navigationFrom, IViewModel navigationTo)
        {
            RaiseNavigated(new NavigationEventArgs(navigationFrom, navigationTo));
        }

        private T CreateViewModel<T>() where T : IViewModel
        {
            T viewModel = Services.GetRequiredService<T>();
            _viewModels.Add(viewModel);

            return viewModel;
        }

        private T FindViewModel<T>() where T : IViewModel
        {
            return _viewModels.OfType<T>().FirstOrDefault();
        }

        public override void ClearRegion()
        {
            // Each view model is destroyed before the collection is emptied, and Current is reset
            // after both steps.
            _viewModels.ForEach(DestroyViewModel);
            _viewModels.Clear();
            Current = null;
        }

        private void DestroyViewModel(IViewModel vm)
        {
            if (vm is IDestructible destructible)
            {
                destructible.Destroy();
            }
        }
    }
}

/*
 * Holds the search input forms and chooses which one is active for the current search context.
 * Forms exposes only the forms with a valid spec, ordered by search type; the selection logic
 * works over the full injected list. Navigating here or calling SetContext picks a form, creates
 * and populates it from the context's entity data, then hands the context to every form. A
 * PopulateSearchMessage for this region, such as the one SearchViewModel publishes on edit,
 * selects the form with the same name and opens a copy of the supplied form in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.ViewModels.Extensions;
using Pelravel.Responder.Search.ViewModels.Messages;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public class SearchInputViewModel : BaseNavigationSearchContextAware, ISearchInputViewModel
    {
        /// <summary>
        /// Every injected form, including those without a valid spec; SetContext, message lookup
        /// and Destroy all apply to the full list.
        /// </summary>
        private readonly IList<ISearchInputFormViewModel> _forms;
        private ISearchInputFormViewModel _selectedForm;
        private readonly IMessenger _messenger;

        public SearchInputViewModel(IEnumerable<ISearchInputFormViewModel> forms, IUiContext uiContext) 
            : base(uiContext)
        {
            _forms = forms.ToList();
            _messenger = uiContext.Messenger;
            Forms = _forms
                .Where(x => x.HasValidFormSpec)
                .OrderBy(x => x.SearchType)
                .ToList();

            // Stays subscribed until Destroy removes the handler.
            _messenger.Subscribe<PopulateSearchMessage>(PopulateSearch);
        }

        /// <summary>
        /// Matches a form by comparing its search type's master entity with the entity in the
        /// current context.
        /// </summary>
        private bool IsForCurrentEntity(ISearchInputFormViewModel x) => x.SearchType.ToMasterEntity() == Context.CurrentEntity;

        public IEnumerable<ISearchInputFormViewModel> Forms { get; }

        public ISearchInputFormViewModel SelectedForm
        {
            get => _selectedForm;
            set => SetProperty(ref _selectedForm, value);
        }

        public override DialogType DialogType => DialogType.None;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            SetUpForms();
        }

        public void SetContext(SearchContext context)
        {
            Context = context;
            SetUpForms();
        }

        private void SetUpForms()
        {
            SelectedForm = SetInitialSelectedForm();

            // No form may match the context, in which case nothing is selected or populated.
            SelectedForm?.CreateFormAndPopulate(Context.EntityData);

            // Runs after the selected form is populated, so every form, selected or not, ends up
            // with the same context.
            _forms.ForEach(x => x.SetContext(Context));
        }

        private ISearchInputFormViewModel SetInitialSelectedForm()
        {
            // Picks the first form in injection order, not in Forms order, that has a valid spec.
            // Barcode searches take a barcode form for the current entity, entity searches take a
            // non-barcode form for that entity, and all other searches take the first non-barcode
            // form.
            return _forms.Where(x => x.HasValidFormSpec).FirstOrDefault(vm =>
            {
                if (Context.IsBarcodeSearch)
                {
                    return vm is IBarcodeSearchInputFormViewModel && IsForCurrentEntity(vm);
                }

                if (Context.IsEntitySearch)
                {
                    return vm is not IBarcodeSearchInputFormViewModel && IsForCurrentEntity(vm);
                }

                return vm is not IBarcodeSearchInputFormViewModel;
            });
        }

        private void PopulateSearch(PopulateSearchMessage message)
        {
            // Messages addressed to another region are ignored, so each input view only reacts to
            // its own search.
            if (Context.RegionName != message.RegionName)
            {
                return;
            }

            // Looks up the form by name across the full list; if no name matches, the message has
            // no effect and the selection stays unchanged.
            var vm = _forms.FirstOrDefault(x => x.Name == message.Form.Name);

            if (vm != null)
            {
                vm.DuplicateAndOpenExistingForm(message.Form);
                SelectedForm = vm;
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            _messenger.Unsubscribe<PopulateSearchMessage>(PopulateSearch);

            _forms?.ForEach(x => x.Destroy());
        }
    }
}

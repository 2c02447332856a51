/*
 * Holds every injected search input form wizard and picks the one to show from the current search
 * context: a barcode search, an entity search, or neither. Context arrives through navigation or
 * through SetContext, and both run the same setup. That setup selects a form, fills it from the
 * entity data and then gives the context to every form. A PopulateSearchMessage reopens an earlier
 * search in the form with the same name, but only in this model's own region. Destroy unsubscribes
 * from the messenger and destroys all the forms.
 */
using Pelravel.Responder.App.ViewModels.Search.Extensions;
using Pelravel.Responder.App.ViewModels.Search.Messages;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput
{
    public class SearchInputViewModel
        : BaseNavigationSearchContextAware, ISearchInputViewModel
    {
        private readonly List<ISearchInputFormWizardViewModel> _forms;
        private ISearchInputFormWizardViewModel _selectedForm;
        private readonly Infrastructure.ViewModels.Messaging.IMessenger _messenger;

        public SearchInputViewModel(
            ILogger<SearchInputViewModel> logger,
            IEnumerable<ISearchInputFormWizardViewModel> forms,
            IUiContext uiContext)
            : base(logger, uiContext)
        {
            _forms = forms.ToList();
            _messenger = uiContext.Messenger;
            // Forms, which the screen lists, holds only forms with a valid spec, ordered by
            // SearchType; _forms keeps all of them in injection order. Selection searches it for
            // forms with a valid spec, and message handling searches the full list.
            Forms = _forms.Where(x => x.HasValidFormSpec).OrderBy(x => x.SearchType).ToList();
            _messenger.Subscribe<PopulateSearchMessage>(PopulateSearch);
        }

        public IEnumerable<ISearchInputFormWizardViewModel> Forms { get; }

        public ISearchInputFormWizardViewModel SelectedForm
        {
            get => _selectedForm;
            set => SetProperty(ref _selectedForm, value);
        }

        public override DialogType DialogType => DialogType.FullHeight;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            SetUpForms();
        }

        public void SetContext(SearchInfo info)
        {
            Info = info;
            SetUpForms();
        }

        private void SetUpForms()
        {
            // When no form matches, SelectedForm is null and the populate call is skipped, but
            // every form still receives the context.
            SelectedForm = SetInitialSelectedForm();
            SelectedForm?.CreateFormAndPopulate(Info.EntityData);
            _forms.ForEach(x=>x.SetInfo(Info));
        }

        /// <summary>
        /// Barcode is tested before entity, so a context with both flags set gets a barcode form.
        /// An entity search takes the first non-barcode form whose SearchType maps to the current
        /// entity. A context with neither flag takes the first non-barcode form of any entity. The
        /// result is null when nothing qualifies.
        /// </summary>
        private ISearchInputFormWizardViewModel SetInitialSelectedForm()
        {
            return _forms.Where(x => x.HasValidFormSpec).FirstOrDefault(vm =>
            {
                if (Info.IsBarcodeSearch)
                {
                    return vm is IBarcodeSearchInputFormWizardViewModel && IsForCurrentEntity(vm);
                }
                if (Info.IsEntitySearch)
                {
                    return vm is not IBarcodeSearchInputFormWizardViewModel && IsForCurrentEntity(vm);
                }

                return vm is not IBarcodeSearchInputFormWizardViewModel;
            });
        }

        private bool IsForCurrentEntity(ISearchInputFormWizardViewModel x)
        {
            return x.SearchType.ToMasterEntity() == Info.CurrentEntity;
        }

        private void PopulateSearch(PopulateSearchMessage message)
        {
            // Views in different regions share one messenger, so a message meant for another
            // region is ignored here.
            if (Info.RegionName != message.RegionName)
                return;

            // Forms are matched by Name; the first match wins, and when nothing matches the
            // message is dropped and SelectedForm stays as it was.
            var vm = _forms.FirstOrDefault(x => x.Name == message.Form.Name);
            if (vm != null)
            {
                vm.DuplicateAndOpenExistingForm(message.Form);
                // The form is filled before it is selected, so the screen switches to a form that
                // already holds the earlier search.
                SelectedForm = vm;
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            _messenger.Unsubscribe<PopulateSearchMessage>(PopulateSearch);
            _forms?.ForEach(x=>x.Destroy());
        }
    }
}

/*
 * Base view model for a search input form. It asks the search form factory for a form by name,
 * wraps the form's fields, may put a state link field first, and turns the filled form into a
 * search that it hands to navigation along with the current search context. A fresh form is
 * created at construction, on Clear, and after each non-entity submit. Duplicating an existing
 * form or populating one from entity data replaces the current form in the same way. Setting
 * IsSelected activates or deactivates the current form, and each new form is initialised with the
 * current selection state. The search context must be set before submitting or reading tab
 * visibility.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Search.Services;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchInput
{
    public abstract class SearchInputFormViewModel : BaseSimpleFormViewModel<ISearchInputForm>, ISearchInputFormViewModel
    {
        private readonly ILogger<SearchInputFormViewModel> _logger;
        private readonly string _inputFormName;
        private readonly ISearchFormFactory _searchFormFactory;
        private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;
        private string _label;
        private bool _isSelected;
        /// <summary>
        /// Set only when the generated fields include a state link field, and cleared when the form
        /// closes. IsComplete and OnSubmitting treat null as meaning there is no state link
        /// requirement.
        /// </summary>
        private StateLinkFieldViewModel _stateLinkField;
        private ActionCommand _clearCommand;
        /// <summary>
        /// Supplied through SetContext or the SearchContext property. IsTabVisible and
        /// SubmitSearchAsync read it without a null check.
        /// </summary>
        private SearchContext _searchContext;

        protected SearchInputFormViewModel(
            ILogger<SearchInputFormViewModel> logger,
            string inputFormName,
            IStateLinkAuthenticationService stateLinkAuthenticationService,
            ISearchFormFactory searchFormFactory,
            IFormViewModelContext context)
            : base(logger, context)
        {
            // These fields must be assigned before ResetForm below, because ResetForm reads the
            // factory and the form name.
            _logger = logger;
            _inputFormName = inputFormName;
            _searchFormFactory = searchFormFactory;
            _stateLinkAuthenticationService = stateLinkAuthenticationService;

            // A null or empty form name means the spec lacks this search, so no form is created.
            // IsSelected is still false at this point, so the new form is initialised unselected.
            if (HasValidFormSpec)
            {
                ResetForm();
            }
        }


        public override string Name => _inputFormName;

        public virtual bool IsTabVisible => !SearchContext.IsEntitySearch;

        public SearchType SearchType => Form.SearchType;
        
        public bool HasValidFormSpec => !string.IsNullOrEmpty(_inputFormName);

        /// <summary>
        /// Complete only when the form itself is complete for a search and no state link field is
        /// blocking.
        /// </summary>
        public override bool IsComplete => Form.IsCompleteForSearch && IsStateLinkComplete();

        public string Label
        {
            get => _label;
            private set => SetProperty(ref _label, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    OnIsSelectedChanged();
                }
            }
        }

        public SearchContext SearchContext
        {
            get => _searchContext;
            set => SetProperty(ref _searchContext, value);
        }

        /// <summary>
        /// Puts the state link field first when any destination of the form needs state link
        /// authentication. A reference is kept for the completeness check and for submission.
        /// </summary>
        protected override IList<IBaseFieldViewModel> GenerateFields(ISearchInputForm form)
        {
            var fields = base.GenerateFields(form);
            if (form.HasAnyStateLinkAuthenticatedDestination)
            {
                _stateLinkField = new StateLinkFieldViewModel(this, Context, _stateLinkAuthenticationService);
                fields.Insert(0, _stateLinkField);
            }

            return fields;
        }

        protected override IEnumerable<IField> GetFormFields(ISearchInputForm form) => form.Children;

        public ICommand ClearCommand => _clearCommand ??= new ActionCommand(Clear);

        public void Clear()
        {
            // The logging scope tags the reset as the user's clear action. The old form is
            // deactivated because ResetForm does so by default.
            using var scope = _logger.NewScope(s => s.UserAction(UserAction.Search_Clear));
            ResetForm();
        }

        private bool IsStateLinkComplete()
        {
            // True when there is no state link field or when its IsBlocked is false. For example,
            // a field with IsBlocked true makes this false and keeps IsComplete false.
            return _stateLinkField is not { IsBlocked: true };
        }
  
        protected override void OnSubmitting()
        {
            base.OnSubmitting();

            // Tells the state link field whether the form requires a state-link-authenticated
            // destination. This is skipped when no such field was generated.
            _stateLinkField?.OnFormSubmitting(Form.RequiresStateLinkAuthenticatedDestination);
        }

        /// <summary>
        /// The method is async void, so no caller can observe a failure; any exception from the
        /// submit is caught and logged here instead.
        /// </summary>
        protected override async void OnSubmit()
        {
            try
            {
                await SubmitSearchAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Search submit failed");
            }
        }

        public async Task SubmitSearchAsync()
        {
            using var scope = _logger.NewScope(s => s.UserAction(UserAction.Search_Submit));

            // Field values are committed before CreateSearch so the search reflects what was
            // entered. The search is built before the reset so the new empty form cannot affect
            // it.
            Fields.ForEach(field => field.CommitToModel());
            ISearch search = Form.CreateSearch();

            // Entity searches keep the filled form. Other searches start over with a new form, and
            // the old form is not deactivated.
            if (!_searchContext.IsEntitySearch)
            {
                ResetForm(false);
            }

            await Context.NavigationService.NavigateSearchResultsAsync(_searchContext, search);
        }

        private void OnIsSelectedChanged()
        {
            // Form may be null when the form spec was invalid and no form was ever created.
            if (IsSelected)
            {
                Form?.Activate(ActivationReason.UserInitiated);
            }
            else
            {
                Form?.Deactivate();
            }
        }

        public void SetContext(SearchContext context)
        {
            SearchContext = context;
        }

        public void DuplicateAndOpenExistingForm(ISearchInputForm oldForm)
        {
            // The copy from the factory replaces the current form and keeps the current selection
            // state.
            Initialise(_searchFormFactory.DuplicateSearchInputForm(oldForm), IsSelected);
        }

        public void CreateFormAndPopulate(IEntityData entityData)
        {
            // A null entity leaves the current form in place.
            if (entityData == null)
            {
                return;
            }

            Initialise(_searchFormFactory.CreateSearchInputFormAndPopulate(_inputFormName, entityData), IsSelected);
        }

        private void ResetForm(bool deactivateOldForm = true)
        {
            Initialise(_searchFormFactory.CreateSearchInputForm(_inputFormName), IsSelected, deactivateOldForm);
        }

        protected override void OnCloseForm(bool deActivate = true)
        {
            // Label and the state link reference are cleared so nothing from the closed form
            // outlives it.
            base.OnCloseForm(deActivate);

            Label = string.Empty;
            _stateLinkField = null;
        }

        protected override void OnInitialiseForm(ISearchInputForm form, bool activate)
        {
            base.OnInitialiseForm(form, activate);

            // Read after the base call, from the search type of the current form.
            Label = SearchType.ToLabel();
        }
    }
}

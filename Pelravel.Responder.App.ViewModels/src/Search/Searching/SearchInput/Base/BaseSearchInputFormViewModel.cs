/*
 * Holds one search input form at a time, builds its field view models and turns it into a search
 * when it is submitted. The factory recreates the form on construction, on clear and after a
 * non-entity submit; it duplicates the form for entity searches and populates it from entity data
 * on request. Every one of these paths is skipped when the form name is empty. SetInfo and
 * OnInitialiseForm both pass the incident key to the form, so the key carries over when the form
 * is replaced. A state-link field is added only for forms with an authenticated destination, and
 * it blocks completion while it is blocked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchInput.Base;

public abstract class BaseSearchInputFormViewModel : BaseSimpleFormViewModel<ISearchInputForm>, ISearchInputFormViewModel
{
    private readonly string _inputFormName;
    private readonly IStateLinkAuthenticationService _stateLinkAuthenticationService;
    private readonly ISearchFormFactory _searchFormFactory;

    private StateLinkFieldViewModel _stateLinkField;
    private SearchInfo _searchInfo;
    private string _label;
    private bool _isSelected;

    protected BaseSearchInputFormViewModel(ILogger<BaseSearchInputFormViewModel> logger,
        IFormViewModelContext formViewModelContext, string inputFormName, ISearchFormFactory searchFormFactory,
        IStateLinkAuthenticationService stateLinkAuthenticationService)
        : base(logger, formViewModelContext)
    {
        _inputFormName = inputFormName;
        _searchFormFactory = searchFormFactory;
        _stateLinkAuthenticationService = stateLinkAuthenticationService;
        // The form's magic mode, which steps through the form's issues when an incomplete search is
        // submitted.
        Context.FormMagicMode = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<IMagicModeViewModel, ICompositeNodeViewModel>(this);

        // IsSelected is still false here, so the first form is initialised with that flag.
        ResetForm();
    }

    public override string Name => _inputFormName;
    /// <summary>
    /// Falls back to People while no form exists, for example when the form name is empty.
    /// </summary>
    public SearchType SearchType => Form is not null ? Form.SearchType : SearchType.Person;
    public virtual bool IsTabVisible => SearchInfo is not null && !SearchInfo.IsEntitySearch;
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
            if (SetProperty(ref _isSelected, value)) OnIsSelectedChanged();
        }
    }

    public bool HasValidFormSpec => !string.IsNullOrEmpty(_inputFormName);

    public override bool IsComplete => (Form?.IsCompleteForSearch ?? false) && IsStateLinkComplete;

    /// <summary>
    /// True when there is no state-link field or it is not blocked; a null field does not match the
    /// pattern, so it counts as complete.
    /// </summary>
    private bool IsStateLinkComplete => _stateLinkField is not { IsBlocked: true };

    public SearchInfo SearchInfo => _searchInfo;

    public void SetInfo(SearchInfo info)
    {
        SetProperty(ref _searchInfo, info);
        // Updates the form that is live now; forms created later get the key in OnInitialiseForm.
        Form?.SetIncidentKeyForSearch(_searchInfo?.AssociatedIncidentKey);
    }

    protected override IEnumerable<IField> GetFormFields(ISearchInputForm form) => ((IRootNode<IField>)form).Children;

    protected override ObservableCollection<IBaseFieldViewModel> GenerateFields(ISearchInputForm form)
    {
        var fields = base.GenerateFields(form);
            
        if (form.HasAnyStateLinkAuthenticatedDestination)
        {
            _stateLinkField = new StateLinkFieldViewModel(this, Context, _stateLinkAuthenticationService);
            _stateLinkField.Init();
            // Inserted at index 0 so the state-link field comes before every form field.
            fields.Insert(0, _stateLinkField);
        }

        return fields;
    }

    protected override void OnInitialiseForm(ISearchInputForm form, bool activate)
    {
        base.OnInitialiseForm(form, activate);

        Label = SearchType.ToLabel();
        form.SetIncidentKeyForSearch(_searchInfo?.AssociatedIncidentKey);
    }

    protected override void OnCloseForm(bool deactivate = true)
    {
        base.OnCloseForm(deactivate);
        Label = string.Empty;
        // Destroyed and cleared so a closed form's field no longer counts toward IsComplete.
        _stateLinkField?.Destroy();
        _stateLinkField = null;
    }

    public void SubmittingSearch()
    {
        // Tells the state-link field whether the form needs an authenticated destination; nothing
        // happens when there is no state-link field.
        _stateLinkField?.OnFormSubmitting(Form.RequiresStateLinkAuthenticatedDestination);
    }

    public void SubmitSearch()
    {
        if (!HasValidFormSpec) return;

        // Force all fields to commit, in case any have custom committing behavior
        Fields.ForEach(field => field.CommitToModel());

        // Created before the form is replaced, so the search holds the values just entered.
        var search = Form.CreateSearch();

        if (_searchInfo.IsEntitySearch)
        {
            // Entity searches get a copy of the submitted form rather than a blank one.
            DuplicateAndOpenExistingForm(Form);
        }

        else
        {
            // Passes false for deactivateOldForm when a blank form replaces the submitted one.
            ResetForm(false);
        }

        Context.NavigationService.NavigateSearchResultsAsync(_searchInfo, search);
    }

    public void Clear()
    {
        ResetForm();
    }

    public void CreateFormAndPopulate(IEntityData entityData)
    {
        if (!HasValidFormSpec) return;
        
        Initialise(_searchFormFactory.CreateSearchInputFormAndPopulate(_inputFormName, entityData), IsSelected);
    }
        
    public void DuplicateAndOpenExistingForm(ISearchInputForm oldForm)
    {
        if (!HasValidFormSpec) return;
        
        Initialise(_searchFormFactory.DuplicateSearchInputForm(oldForm), IsSelected);
    }

    private void ResetForm(bool deactivateOldForm = true)
    {
        if (!HasValidFormSpec) return;
        
        Initialise(_searchFormFactory.CreateSearchInputForm(_inputFormName), IsSelected, deactivateOldForm);
    }

    private void OnIsSelectedChanged()
    {
        // Selection drives activation: selecting activates the form for editing, and deselecting
        // deactivates it.
        if (IsSelected) Form?.Activate(ActivationReason.Edit);
        else Form?.Deactivate();
    }
}

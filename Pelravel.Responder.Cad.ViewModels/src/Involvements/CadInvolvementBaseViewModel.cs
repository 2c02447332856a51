/*
 * Builds the display state for one incident involvement: role text, grouped detail fields, summary
 * lines and a lazily built command menu. The generic layer keeps the typed model. UpdateFromModel
 * stores the model, copies its local-modified flag, rebuilds the role strings, lets the subclass
 * refresh its details through OnUpdateFromModel, and then re-queries each command's availability.
 * The non-generic base holds the shared state and a pending update transaction that is fetched on
 * first use. Status changes of that transaction are re-raised as IsLocalModifiedOrUpdating on the
 * UI dispatcher, and Destroy detaches that handler before destroying the menu items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Editing;

namespace Pelravel.Responder.Cad.ViewModels.Involvements;

public abstract partial class CadInvolvementBaseViewModel<TModel>: CadInvolvementBaseViewModel, IUpdateableModelWrapper<TModel>
    where TModel: ICadIncidentInvolvedShared
{
    private TModel _model;

    protected abstract void OnUpdateFromModel(TModel model);

    protected CadInvolvementBaseViewModel(Infrastructure.ViewModels.Context.IUiContext uiContext, ICadFormFactory editingService, IFeatureService featureService, ICadIncident incident, TModel model, bool isPreviousIncident)
        :base(featureService, isPreviousIncident, incident)
    {
        UIContext = uiContext;
        EditingService = editingService;

        // This runs inside the base constructor, before any derived constructor body, so
        // OnUpdateFromModel overrides must not depend on fields the derived constructor assigns.
        UpdateFromModel(model);
        // Reading UpdateTransaction here usually creates it through the abstract
        // GetUpdateTransaction, and the result is then cached for the lifetime of this object.
        UpdateTransaction.StatusChanged += OnUpdateTransactionStatusChanged;
    }

    private void OnUpdateTransactionStatusChanged(object sender, EventArgs e)
    {
        // The transaction event can fire on any thread, so the property notification is marshalled
        // to the UI dispatcher.
        UIContext.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(IsLocalModifiedOrUpdating)));
    }

    public Infrastructure.ViewModels.Context.IUiContext UIContext { get; }
    public ICadFormFactory EditingService { get; }


    public void UpdateFromModel(TModel model)
    {
        Model = model;
        IsLocalModified = model.IsLocalModified;
        // Roles are rebuilt before OnUpdateFromModel so that a subclass calling UpdateDetailFields
        // there picks up the current RolesCommaSeparated.
        UpdateRoles(model.Roles);
        OnUpdateFromModel(model);

        // Enumerating Commands also creates the menu items on first use. Each command's CanExecute
        // is re-evaluated because the new model may change it.
        Commands.ForEach(x => ((ActionCommandBase)x.Command)?.RaiseCanExecuteChanged());
        // AdditionalDetails is computed from Roles and has no backing field, so it needs its own
        // notification.
        RaisePropertyChanged(nameof(AdditionalDetails));
    }

    public string Key => Model.Key;

    public TModel Model
    {
        get => _model;
        private set => SetProperty(ref _model, value);
    }

    protected override MenuItemViewModel? CreateSearchMenuItem() => 
        new(null, Resources.Cad_Search, new ActionCommand(Search), SearchIcon, 0, null, false, false, true);

    public override void Destroy()
    {
        // The handler is detached before base.Destroy tears down the menu items, so no late status
        // change reaches a destroyed view model.
        UpdateTransaction.StatusChanged -= OnUpdateTransactionStatusChanged;
        base.Destroy();
    }
}

public abstract class CadInvolvementBaseViewModel: ViewModelBase, IDestructible
{
    protected const string EditIcon = "IconEdit";
    protected const string DeleteIcon = "IconTrash";
    protected const string SearchIcon = "IconSearch";

    private readonly IFeatureService _featureService;
    private List<DisplayFieldCollection> _detailFields;
    private string _summaryText;
    private string _summarySecondaryText;
    private string _roles;
    private string _rolesCommaSeparated;

    private EditIncidentMenuItem _editMenuItem;
    private EditIncidentMenuItem _deleteMenuItem;
    private MenuItemViewModel? _searchMenuItem;
    private bool _isLocalModified;
    private IPendingTransaction _updateTransaction;
    private bool _isPreviousIncident;

    protected CadInvolvementBaseViewModel(IFeatureService featureService, bool isPreviousIncident, ICadIncident incident)
    {
        _featureService = featureService;
        _isPreviousIncident = isPreviousIncident;
        _detailFields = [];
        Incident = incident;
    }

    public abstract string DetailTitle { get; }

    /// <summary>
    /// Returns the pipe-joined roles, or the localized no-role text when no role has a display
    /// value.
    /// </summary>
    public virtual string AdditionalDetails
    {
        get
        {
            if (!string.IsNullOrEmpty(Roles))
            {
                return Roles;
            }

            return Resources.Cad_NoRole;
        }
    }

    public string Roles
    {
        get => _roles;
        private set => SetProperty(ref _roles, value);
    }

    public string RolesCommaSeparated
    {
        get => _rolesCommaSeparated;
        private set => SetProperty(ref _rolesCommaSeparated, value);
    }

    public List<DisplayFieldCollection> DetailFields
    {
        get => _detailFields;
        private set => SetProperty(ref _detailFields, value);
    }

    public string? SummaryText
    {
        get => _summaryText;
        private set => SetProperty(ref _summaryText, value);
    }

    public string? SummarySecondaryText
    {
        get => _summarySecondaryText;
        private set => SetProperty(ref _summarySecondaryText, value);
    }

    public ICadIncident Incident { get; }

    /// <summary>
    /// Evaluated lazily on every enumeration, so it reflects the current Incident.CanEdit. Edit and
    /// delete appear only for an editable incident that is not a previous one, and search appears
    /// only when the feature is enabled. Each item is created once and reused on later
    /// enumerations.
    /// </summary>
    public IEnumerable<MenuItemViewModel> Commands
    {
        get
        {
            if (Incident.CanEdit && !_isPreviousIncident)
            {
                yield return _editMenuItem ??= CreateEditMenuItem();
                yield return _deleteMenuItem ??= CreateDeleteMenuItem();
            }

            if (_featureService.IsSearchEnabled() && !_isPreviousIncident)
            {
                yield return _searchMenuItem ??= CreateSearchMenuItem();
            }
        }
    }

    public bool IsLocalModified
    {
        get => _isLocalModified;
        protected set
        {
            // SetProperty returns true only when the value actually changed, so the dependent
            // property is notified only then.
            if (SetProperty(ref _isLocalModified, value))
            {
                RaisePropertyChanged(nameof(IsLocalModifiedOrUpdating));
            }
        }
    }

    public bool IsLocalModifiedOrUpdating => IsLocalModified || UpdateTransaction.IsInProgress;
    protected IPendingTransaction UpdateTransaction => _updateTransaction ??= GetUpdateTransaction();

    protected abstract IPendingTransaction GetUpdateTransaction();

    protected abstract EditIncidentMenuItem CreateEditMenuItem();
    
    protected abstract EditIncidentMenuItem CreateDeleteMenuItem();

    protected abstract MenuItemViewModel CreateSearchMenuItem();

    protected void UpdateRoles(IEnumerable<Code> roles)
    {
        // The roles are materialized once so that both joins work from the same list.
        var rolesList = roles.ToNonNullList();
        Roles = JoinCodeValues(rolesList, " | ");
        RolesCommaSeparated = JoinCodeValues(rolesList, ", ");

        // Codes that are null or have an empty DisplayValue are dropped. For example, values
        // "Driver", "" and "Owner" give "Driver | Owner" and "Driver, Owner".
        string JoinCodeValues(IList<Code> codes, string separator) => string.Join(separator, codes.ToNonNull().Where(x => !string.IsNullOrEmpty(x?.DisplayValue)).Select(x => x.DisplayValue));
    }

    protected void UpdateDetailFields(params DisplayFieldCollection[] fields)
    {
        var rolesGroup = new DisplayFieldCollection([new DisplayFieldViewModel(Resources.Cad_Roles, RolesCommaSeparated)], false);
        var result = fields.ToList();
        // The roles group always comes first, ahead of every group the subclass supplies.
        result.Insert(0, rolesGroup);

        DetailFields = result;
    }

    protected void UpdateSummaryFields(string summaryText, string? secondarySummaryText = null)
    {
        SummaryText = summaryText;
        SummarySecondaryText = secondarySummaryText;
    }

    /// <summary>
    /// Searches all groups in order and returns the first non-blank value whose label matches
    /// exactly, or null when there is none.
    /// </summary>
    protected string CreateSummaryFromDetailField(string label) => DetailFields.SelectMany(x => x.Fields)
        .Where(x => x.Label == label && !string.IsNullOrWhiteSpace(x.Value))
        .Select(x => x.Value).FirstOrDefault();

    public virtual void Destroy()
    {
        // Only the items allowed by the current conditions are enumerated, and therefore
        // destroyed, here.
        Commands.ForEach(x => x.Destroy());
    }
}

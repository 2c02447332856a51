/*
 * Wraps one CAD incident as bindable view state for the monitor list and its map graphic.
 * Initialize passes the model to UpdateIncident, which moves the ContentsChanged and
 * UnitStatusChanged handlers to the new incident, discards any cached flyout and copies the
 * incident's fields into properties through SetIncidentValues. Events from the incident and from
 * the unit services are queued onto the UI context's dispatch service before any state changes.
 * Current-unit and pending-transaction handlers are attached in OnLoadedInView and removed in
 * OnUnloadedInView, and they only requery the self-assign command. Selection opens or closes the
 * details flyout, and Destroy detaches the handlers and tears down the flyout and the
 * assigned-units list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.DataModel.ViewModels;
using Pelravel.Responder.Core.GatewayClients;
using Pelravel.Responder.Core.LocationServices;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadIncidentViewModel : MapGraphicItemViewModel<ICadIncident>, ICadMonitorItem, ICadIncidentAgencyInfo
{
    /// <summary>
    /// Raised last in OnIncidentContentsChanged, after the properties hold the new values.
    /// </summary>
    public event EventHandler IncidentUpdated;

    private readonly ICadIdentityService _cadIdentityService;

    private string _priority;
    private int? _priorityOrder;
    private string _incidentId;

    private string _nature;
    private string _modifyingCircumstances;
    private string _locationSummary;

    private DateTimeOffset? _createdDateTime;

    private DateTimeOffset? _updatedDateTime;
    private CadIncidentRelationship _relationship;

    /// <summary>
    /// Each command is built on first read, so these fields stay null until then; the unit handlers
    /// use ?. on _selfAssignCommand for that reason.
    /// </summary>
    private ActionCommand _showDetailsCommand;
    private ActionCommand _closeDetailsCommand;
    private ActionCommand _selfAssignCommand;
    private ActionCommand _navigateExpandedCommand;

    /// <summary>
    /// Built on the first ShowDetails and reused until an incident change or Destroy discards it.
    /// </summary>
    private CadIncidentDetailsFlyoutViewModel _flyout;

    private string _status;
    private string _beat;
    private string _incidentNumber;
    private string _incidentRelationship;
    private bool _allUnitsFit;
    /// <summary>
    /// Set by Destroy so that a later OnLoadedInView does not subscribe again.
    /// </summary>
    private bool _isDestroyed;
    private string _agencyCode;
    private bool _isInUserAgencyOrUnknown;
    private bool _isVisibleForCurrentUnit;

    public ICadIncident Incident { get; private set; }

    protected IUiContext Context { get; }

    protected ICadService CadService { get; }

    protected ICurrentUnitUpdateService CurrentUnitUpdateService { get; }

    /// <summary>
    /// Only stores the dependencies; properties stay empty until Initialize supplies a model.
    /// </summary>
    public CadIncidentViewModel(IUiContext uiContext, ICadService cadService, ICurrentUnitUpdateService currentUnitUpdateService, CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits, ICadIdentityService cadIdentityService)
    {
        _cadIdentityService = cadIdentityService;
        Context = uiContext;
        AssignedUnits = cadIncidentAssignedUnits;
        CadService = cadService;
        CurrentUnitUpdateService = currentUnitUpdateService;
    }

    /// <summary>
    /// Null until SetIncidentValues has copied the incident's id.
    /// </summary>
    public override string Id => IncidentId;

    public string IncidentNumber
    {
        get => _incidentNumber;
        private set => SetProperty(ref _incidentNumber, value);
    }
    public string Priority
    {
        get => _priority;
        private set => SetProperty(ref _priority, value);
    }
    public int? PriorityOrder
    {
        get => _priorityOrder;
        private set => SetProperty(ref _priorityOrder, value);
    }

    public CadIncidentRelationship Relationship
    {
        get => _relationship;
        set
        {
            // IsAssigned is derived from this field, so its notice is raised only when the
            // relationship value really changes.
            if(SetProperty(ref _relationship, value))
            {
                RaisePropertyChanged(nameof(IsAssigned));
            }
        }
    }

    public bool IsAssigned => _relationship == CadIncidentRelationship.Assignment;

    public string Status
    {
        get => _status;
        private set => SetProperty(ref _status, value);
    }

    public string Beat
    {
        get => _beat;
        private set => SetProperty(ref _beat, value);
    }

    public string IncidentId
    {
        get => _incidentId;
        protected set => SetProperty(ref _incidentId, value);
    }

    public string Nature
    {
        get => _nature;
        private set => SetProperty(ref _nature, value);
    }

    public string ModifyingCircumstances
    {
        get => _modifyingCircumstances;
        private set => SetProperty(ref _modifyingCircumstances, value);
    }

    /// <summary>
    /// Computed on every read, so SetIncidentValues raises its change notice itself.
    /// </summary>
    public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(Resources.Cad_LabelSeparator, Nature, ModifyingCircumstances);

    public string LocationSummary
    {
        get => _locationSummary;
        private set => SetProperty(ref _locationSummary, value);
    }

    public DateTimeOffset? CreatedDateTime
    {
        get => _createdDateTime;
        private set => SetProperty(ref _createdDateTime, value);
    }

    public string Created => CreatedDateTime.ToTimestampDisplayValue();

    public DateTimeOffset? UpdatedDateTime
    {
        // Stored as received; the local-time conversion happens on each read.
        get => _updatedDateTime?.ToLocalTime();
        private set => SetProperty(ref _updatedDateTime, value);
    }

    public string IncidentRelationship
    {
        get => _incidentRelationship;
        private set => SetProperty(ref _incidentRelationship, value);
    }

    public bool AllUnitsFit
    {
        get => _allUnitsFit;
        set => SetProperty(ref _allUnitsFit, value);
    }

    public string AgencyCode
    {
        get => _agencyCode;
        private set => SetProperty(ref _agencyCode, value);
    }

    public bool IsInUserAgencyOrUnknown
    {
        get => _isInUserAgencyOrUnknown;
        private set => SetProperty(ref _isInUserAgencyOrUnknown, value);
    }

    /// <summary>
    /// Rebuilt from the incident on every SetIncidentValues and destroyed together with this view
    /// model.
    /// </summary>
    public CadIncidentAssignedUnitsViewModel AssignedUnits { get; }

    /// <summary>
    /// May be null; InitialiseFilter also hands it to the assigned-units list.
    /// </summary>
    public CadMonitorSearchFilter Filter { get; private set; }

    public ActionCommand ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand(ShowDetails));

    public ActionCommand CloseDetailsCommand => _closeDetailsCommand ?? (_closeDetailsCommand = new ActionCommand(CloseDetails));

    public ActionCommand NavigateExpandedCommand => _navigateExpandedCommand ?? (_navigateExpandedCommand = new ActionCommand(NavigateExpandedView));

    /// <summary>
    /// The can-execute delegate re-reads CanSelfAssign, so the command must be requeried whenever
    /// any of its inputs changes.
    /// </summary>
    public ActionCommand SelfAssignCommand => _selfAssignCommand ?? (_selfAssignCommand = new ActionCommand(SelfAssign, () => CanSelfAssign));

    public bool CanSelfAssign
    {
        get
        {
            // All four must hold: a current unit, no current incident for it, an incident
            // permitting self-assign, and no unit update running; a null Incident fails the
            // pattern.
            return CadService.CurrentUnit != null && CadService.CurrentIncident == null && Incident is { CanSelfAssign: true } && !CurrentUnitUpdateService.IsUpdateInProgress;
        }
    }


    public bool IsVisibleForCurrentUnit
    {
        get => _isVisibleForCurrentUnit;
        private set => SetProperty(ref _isVisibleForCurrentUnit, value);
    }

    public override void Initialize(IMapContext context, IMapGraphic graphic, ICadIncident model)
    {
        // The base runs first because SetIncidentValues writes the inherited Label, Location and
        // IconDefinition.
        base.Initialize(context, graphic, model);
        UpdateIncident(model);
    }

    public void InitialiseFilter(CadMonitorSearchFilter filter)
    {
        Filter = filter;
        AssignedUnits?.InitialiseFilter(filter);
    }

    protected void UpdateIncident(ICadIncident incident)
    {
        // The same incident again does nothing. For a null incident the old handlers are removed
        // and the flyout destroyed, but Incident keeps its previous reference and nothing is
        // refreshed.
        if(!Equals(Incident, incident))
        {
            DestroyIncident();
            DestroyFlyout();
            if(incident is not null)
            {
                Incident = incident;
                Incident.ContentsChanged += OnIncidentContentsChanged;
                Incident.AssignedUnits.UnitStatusChanged += OnAssignmentStatusChanged;

                SetIncidentValues();
            }
        }           
    }

    /// <summary>
    /// Removes both handlers and leaves the Incident reference in place.
    /// </summary>
    protected void DestroyIncident()
    {
        if (Incident != null)
        {
            Incident.ContentsChanged -= OnIncidentContentsChanged;
            Incident.AssignedUnits.UnitStatusChanged -= OnAssignmentStatusChanged;
        }
    }

    private void DestroyFlyout()
    {
        if(_flyout is not null)
        {
            _flyout.Destroy();
            _flyout = null;
        }
    }

    private void OnAssignmentStatusChanged(object sender, EventArgs e)
    {
        // A unit status change recomputes only the relationship text.
        Context.DispatchService.InvokeAsync(SetIncidentRelationship);
    }

    private void OnIncidentContentsChanged(object sender, EventArgs e)
    {
        // Queues the full refresh instead of changing bound properties on the raising thread.
        Context.DispatchService.InvokeAsync(OnIncidentContentsChanged);
    }
    protected virtual void OnIncidentContentsChanged()
    {
        // Values are refreshed first, then self-assign is re-evaluated, then listeners are told,
        // so they read current state.
        SetIncidentValues();
        RaisePropertyChanged(nameof(CanSelfAssign));
        SelfAssignCommand.RaiseCanExecuteChanged();
        IncidentUpdated?.Invoke(this, EventArgs.Empty);
    }
    protected virtual void SetIncidentValues()
    {
        // Needs a non-null Incident and Priority; the optional parts below use ?. and become null
        // when absent.
        Priority = Incident.Priority.Value;
        PriorityOrder = Incident.Priority.Order;
        IncidentNumber = Incident.IncidentNumber;
        IncidentId = Incident.IncidentId;
        Nature = Incident.Nature?.Nature?.ToDisplayString();
        // The nature text doubles as the graphic's label.
        Label = Nature;
        ModifyingCircumstances = Incident.Nature?.ModifyingCircumstance?.ToDisplayString();

        // Setting Nature or ModifyingCircumstances does not notify the combined property, so it is
        // raised here.
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));

        LocationSummary = Incident.Location?.Address?.FullText;

        Location = Incident.Location?.Address?.Location;

        IconDefinition = Incident.Icon?.ToMapIconDefinition();

        CreatedDateTime = Incident.Created;
        UpdatedDateTime = Incident.WhenStatusDeclared;

        Relationship = Incident.Relationship;
        Status = Incident.Status?.DisplayValue;
        Beat = Incident.Beat?.Code1;
        // The assigned-units list is reinitialized from the incident on each refresh.
        AssignedUnits.Initialize(Incident);

        AgencyCode = Incident.Area?.GetAttributeValue("agency");
        var agencyKey = Incident.Area?.GetAgencyKey();
        // For example, a null key gives true, a key equal to the unit's agency key gives true, and
        // any other key gives false.
        IsInUserAgencyOrUnknown = agencyKey == null || agencyKey == _cadIdentityService.GetUnitAgencyKey();

        // True when the incident reports itself assigned to, stacked for, or in the monitored
        // areas of the current unit.
        IsVisibleForCurrentUnit = Incident.IsAssignedToCurrent || Incident.IsStackedForCurrent || Incident.IsInMonitoredAreas;

        SetIncidentRelationship();
    }

    private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> e)
    {
        Context.DispatchService.InvokeAsync(OnCurrentUnitChanged);
    }

    private void CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged(object sender, EventArgs e)
    {
        Context.DispatchService.InvokeAsync(OnCurrentUnitPendingTransactionChanged);
    }

    /// <summary>
    /// Requeries only if the command has already been created.
    /// </summary>
    protected virtual void OnCurrentUnitPendingTransactionChanged()
    {
        _selfAssignCommand?.RaiseCanExecuteChanged();
    }

    protected virtual void OnCurrentUnitChanged()
    {
        _selfAssignCommand?.RaiseCanExecuteChanged();
    }

    protected virtual void SelfAssign()
    {
        // Only the Assign button carries an action; Cancel just closes the dialog.
        var buttons = new List<MessageDialogButton>
                          {
                              MessageDialogButton.DefaultButton(Resources.Cad_SelfAssignDialogBtnAssign, () => AssignToCurrentUnitAndNavigateExpanded()),
                              MessageDialogButton.CancelButton(Resources.Cad_SelfAssignDialogBtnCancel)
                          };
        Context.DialogService.ShowMessage(Resources.Cad_SelfAssignDialogTitle, Resources.Cad_SelfAssignDialogDescription, buttons);
    }

    protected void AssignToCurrentUnitAndNavigateExpanded()
    {
        // The assignment is started without being awaited, so navigation follows at once.
        AssignToCurrentUnit();
        NavigateExpandedView();
    }

    public void AssignToCurrentUnit()
    {
        // Checked again when the dialog is confirmed; with no current unit nothing happens.
        if (CadService.CurrentUnit != null)
        {
            FireAndForgetAssignToIncident();
        }
    }

    private void FireAndForgetAssignToIncident()
    {
        // The returned task is discarded, so this returns before the assignment finishes.
        CurrentUnitUpdateService.AssignToIncidentAsync(Incident);
    }


    private void SetIncidentRelationship()
    {
        // Only Assignment and Stack yield text; every other value leaves IncidentRelationship
        // null. Incident must be non-null here.
        IncidentRelationship = Incident.Relationship switch
        {
            CadIncidentRelationship.Assignment => Resources.Cad_AssignedRelationship,
            CadIncidentRelationship.Stack => Resources.Cad_StackedRelationship,
            _ => null
        };
    }

    /// <summary>
    /// Passes null for both remaining navigation arguments; as an async void method, callers cannot
    /// await it.
    /// </summary>
    public async void NavigateExpandedView()
    {
        await Context.NavigationService.NavigateIncidentExpandedViewAsync(Incident, null, null);
    }

    public void ShowDetails()
    {
        // Created once by the factory with this view model as its parameter.
        if (_flyout == null)
        {
            _flyout = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsFlyoutViewModel, CadIncidentViewModel>(this);
        }

        _flyout.ShowDetails();
    }

    protected void CloseDetails()
    {
        // Publishes a close-all message, so every open tab detail closes, not just this flyout.
        Context.Messenger.Publish(CloseTabDetailMessage.CloseAll());
    }

    protected override void OnIsSelectedChanged()
    {
        base.OnIsSelectedChanged();
        // Deselecting closes the details and selecting opens them.
        if (!IsSelected)
        {
            CloseDetails();
        }
        else
        {
            ShowDetails();
        }
    }

    public bool ContainsText(string text)
    {
        // Matches on the created display text, on the incident's own text search, or on any
        // assigned unit item; a null Incident contributes false.
        return FilterUtil.ContainsAnyFilterText(text, Created) || (Incident?.ContainsText(text) ?? false) || FilterUtil.ContainsAnyFilterText(AssignedUnits.ObservableItems, text);
    }

    public void OnLoadedInView()
    {
        // After Destroy a view load attaches nothing.
        if (!_isDestroyed)
        {
            CadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
            CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged += CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
            // Unit state may have changed while unloaded, so the command is requeried.
            _selfAssignCommand?.RaiseCanExecuteChanged();
        }
    }

    public void OnUnloadedInView()
    {
        // Removing a handler that is not attached has no effect, so calling this while unloaded
        // changes nothing.
        CadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
        CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged -= CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
    }

    public override void Destroy()
    {
        base.Destroy();
        // The flag is set before detaching so a later OnLoadedInView cannot resubscribe.
        _isDestroyed = true;
        OnUnloadedInView();
        DestroyIncident();
        DestroyFlyout();
        AssignedUnits.Destroy();
    }
}

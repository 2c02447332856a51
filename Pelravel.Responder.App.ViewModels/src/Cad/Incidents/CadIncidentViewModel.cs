/*
 * Wraps one CAD incident for a monitor list and a map graphic, copying the incident's fields into
 * properties that raise change notifications. Initialize binds the map graphic and then hands the
 * incident to UpdateIncident, which subscribes to its content changes, its assigned units' status
 * changes and a per-incident permissions object before copying the values in. Content changes are
 * posted to the UI thread and copied again, after which IncidentUpdated fires. The commands and
 * the context menu are built lazily and re-evaluated whenever values or permissions change.
 * Destroy undoes every subscription and tears down the flyout and the assigned units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Esri.ArcGISRuntime.Geometry;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Units;
using Pelravel.Responder.App.ViewModels.Cad.Monitor;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using static Pelravel.Responder.Infrastructure.ViewModels.Logging.UserAction;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

/// <summary>
/// Label, Location and IconDefinition are not declared in this class, so they are inherited;
/// SetIncidentValues fills them so the map graphic follows the incident.
/// </summary>
public class CadIncidentViewModel : MapGraphicItemViewModel<ICadIncident>, ICadIncidentViewModel, ICadMapIncident,
    IParameterizedViewModel<IMapContext, IMapGraphic, ICadIncident, INavigationContext>
{
    private readonly ICadIdentityService _cadIdentityService;
    private readonly IMappingPermissions _mappingPermissions;
    /// <summary>
    /// The three command fields stay null until their properties are first read, and
    /// RaiseCommandChanges skips any that are still null.
    /// </summary>
    private ActionCommandBase _showDetailsCommand;
    private ActionCommandBase _selfAssignCommand;
    private ActionCommandBase _navigateExpandedCommand;
    private string _priority;
    private int? _priorityOrder;
    private string _incidentId;
    private string _nature;
    private string _modifyingCircumstances;
    private string _addressSummary;
    private string _locationSummary;
    private DateTimeOffset? _createdDateTime;
    private DateTimeOffset? _updatedDateTime;
    private CadIncidentRelationship _relationship;
    /// <summary>
    /// Created only on demand by GetDetails, and destroyed whenever the incident changes or the
    /// view model is destroyed.
    /// </summary>
    private CadIncidentDetailsFlyoutViewModel _flyout;
    private string _status;
    private string _area;
    private string _beat;
    private string _incidentNumber;
    private string _shortIncidentNumber;
    private string _incidentRelationship;
    private string _incidentRelationshipShort;
    private string _agencyCode;
    private bool _isInUserAgencyOrUnknown;
    private bool _isVisibleForCurrentUnit;
    private bool _isPopulated;
    /// <summary>
    /// Filled once on the first read of ContextMenu and never rebuilt.
    /// </summary>
    private IEnumerable<MenuItemViewModel> _contextMenu;
    private bool _isClosed;
    private ICadIncidentPermissionsViewModel _permissions;

    public event EventHandler IncidentUpdated;

    public ICadIncident Incident { get; private set; }

    protected IUiContext Context { get; }

    protected ICadService CadService { get; }

    protected ICurrentUnitUpdateService CurrentUnitUpdateService { get; }

    /// <summary>
    /// Only stores dependencies, so Incident, Permissions and every display value stay null until
    /// Initialize runs.
    /// </summary>
    public CadIncidentViewModel(
        ILogger<CadIncidentViewModel> logger,
        IUiContext uiContext,
        ICadService cadService,
        ICurrentUnitUpdateService currentUnitUpdateService,
        CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
        ICadIdentityService cadIdentityService,
        IMappingPermissions mappingPermissions
    )
        : base(logger, uiContext)
    {
        _cadIdentityService = cadIdentityService;
        _mappingPermissions = mappingPermissions;
        Context = uiContext;
        AssignedUnits = cadIncidentAssignedUnits;
        CadService = cadService;
        CurrentUnitUpdateService = currentUnitUpdateService;
    }

    /// <summary>
    /// The identifier comes from the incident and is therefore null before Initialize.
    /// </summary>
    public override string Id => IncidentId;

    public INavigationContext NavigationContext { get; private set; }

    /// <summary>
    /// Replaced for each incident and set to null in between, so SelfAssignCommand and
    /// IsVisibleForCurrentUnit treat a missing value as false.
    /// </summary>
    public ICadIncidentPermissionsViewModel Permissions
    {
        get
        {
            return _permissions;
        }
        private set
        {
            SetProperty(ref _permissions, value, nameof(Permissions));
        }
    }
    public string IncidentNumber
    {
        get => _incidentNumber;
        private set => SetProperty(ref _incidentNumber, value);
    }

    public string ShortIncidentNumber
    {
        get => _shortIncidentNumber;
        private set => SetProperty(ref _shortIncidentNumber, value);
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

    /// <summary>
    /// IsAssigned is notified only when SetProperty reports a real change. The setter is public,
    /// but every refresh in SetIncidentValues overwrites it from the incident.
    /// </summary>
    public CadIncidentRelationship Relationship
    {
        get => _relationship;
        set
        {
            if (SetProperty(ref _relationship, value))
                RaisePropertyChanged(nameof(IsAssigned));
        }
    }

    public bool IsAssigned => _relationship == CadIncidentRelationship.MyCurrent;

    public bool IsClosed
    {
        get => _isClosed;
        private set => SetProperty(ref _isClosed, value);
    }

    public string Status
    {
        get => _status;
        private set => SetProperty(ref _status, value);
    }

    public string Area
    {
        get => _area;
        private set => SetProperty(ref _area, value);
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
    /// Computed with no backing field, so SetIncidentValues raises its change notification by hand
    /// after setting ModifyingCircumstances.
    /// </summary>
    public string NatureAndModifyingCircumstances =>
        TextUtil.ConcatenateWithSeparator(
            InfrastructureResources.Infrastructure_VerticalSeparator,
            Nature,
            ModifyingCircumstances
        );

    public string AddressSummary
    {
        get => _addressSummary;
        private set => SetProperty(ref _addressSummary, value);
    }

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

    public string Created => DateParsing.ToTimestampDisplayValue(CreatedDateTime);

    public DateTimeOffset? UpdatedDateTime
    {
        // The stored value keeps the offset it was received with, so SetProperty compares the raw
        // values and only the getter converts to local time.
        get => _updatedDateTime?.ToLocalTime();
        private set => SetProperty(ref _updatedDateTime, value);
    }

    public string IncidentRelationship
    {
        get => _incidentRelationship;
        private set => SetProperty(ref _incidentRelationship, value);
    }

    public string IncidentRelationshipShort
    {
        get => _incidentRelationshipShort;
        private set => SetProperty(ref _incidentRelationshipShort, value);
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

    public CadIncidentAssignedUnitsViewModel AssignedUnits { get; }

    public CadMonitorSearchFilter Filter { get; private set; }

    /// <summary>
    /// ToList materialises the iterator once, so the items and their commands are not recreated on
    /// later reads.
    /// </summary>
    public virtual IEnumerable<MenuItemViewModel> ContextMenu =>
        _contextMenu ??= CreateContextMenu().ToList();

    /// <summary>
    /// The scope lambda reads Incident each time it runs, so it follows the current incident rather
    /// than the one present when the command was built.
    /// </summary>
    public ICommand ShowDetailsCommand =>
        _showDetailsCommand ??= CreateCommand(IncidentShowDetails, ShowDetails)
            .WithAdditionalScopes(s => s.Incident(Incident));

    public ICommand NavigateExpandedCommand =>
        _navigateExpandedCommand ??= CreateCommand(IncidentNavigateExpanded, () => NavigateExpandedView())
            .WithAdditionalScopes(s => s.Incident(Incident));

    /// <summary>
    /// Can execute only when Permissions exists and allows self-assignment; while Permissions is
    /// null the result is false.
    /// </summary>
    public ICommand SelfAssignCommand =>
        _selfAssignCommand ??= CreateCommand(IncidentSelfAssign, SelfAssign, () => Permissions?.CanSelfAssign ?? false)
            .WithAdditionalScopes(s => s.Incident(Incident));

    public bool IsVisibleForCurrentUnit
    {
        get => _isVisibleForCurrentUnit;
        set => SetProperty(ref _isVisibleForCurrentUnit, value);
    }

    public bool IsPopulated
    {
        get => _isPopulated;
        private set => SetProperty(ref _isPopulated, value);
    }

    /// <summary>
    /// Runs the base setup first so the graphic and map context exist before SetIncidentValues
    /// writes Label, Location and IconDefinition, and sets NavigationContext before the values are
    /// copied.
    /// </summary>
    public void Initialize(IMapContext context, IMapGraphic graphic, ICadIncident model, INavigationContext navigationContext)
    {
        base.Initialize(context, graphic, model);
        NavigationContext = navigationContext;
        UpdateIncident(model);
    }

    /// <summary>
    /// The same filter object is shared with the assigned units so both are filtered by one search.
    /// </summary>
    public void InitialiseFilter(CadMonitorSearchFilter filter)
    {
        Filter = filter;
        AssignedUnits?.InitialiseFilter(filter);
    }

    /// <summary>
    /// Passing the same incident does nothing. A different one drops the old subscriptions,
    /// permissions and flyout first, because the flyout was built for the old incident; a null
    /// incident only tears down.
    /// </summary>
    protected void UpdateIncident(ICadIncident incident)
    {
        if (!Equals(Incident, incident))
        {
            DestroyIncident();
            DestroyFlyout();
            if (incident is not null)
            {
                Incident = incident;
                // A new permissions view model is created for each incident through the factory,
                // with the incident as its parameter.
                Permissions = _uiContext.ParameterizedViewModelFactory.CreateViewModel<ICadIncidentPermissionsViewModel, ICadIncident>(Incident);
                // These subscriptions come before SetIncidentValues, so a content change it
                // triggers is caught and queues another refresh.
                Incident.ContentsChanged += OnIncidentContentsChanged;
                Incident.AssignedUnits.UnitStatusChanged += OnAssignmentStatusChanged;
                Permissions.StateChanged += PermissionsOnStateChanged;

                SetIncidentValues();    // This can cause the Incident object contents to change
            }
        }
    }

    /// <summary>
    /// Permissions is nulled after it is destroyed, so a second call skips that block. Removing the
    /// incident handlers again is a no-op for .NET events.
    /// </summary>
    protected void DestroyIncident()
    {
        if (Incident != null)
        {
            Incident.ContentsChanged -= OnIncidentContentsChanged;
            Incident.AssignedUnits.UnitStatusChanged -= OnAssignmentStatusChanged;
        }

        if (Permissions != null)
        {
            Permissions.StateChanged -= PermissionsOnStateChanged;
            Permissions.Destroy();
            Permissions = null;
        }
    }

    private void DestroyFlyout()
    {
        if (_flyout != null)
        {
            _flyout.Destroy();
            _flyout = null;
        }
    }

    /// <summary>
    /// Only the relationship strings are recomputed here, not the full set of values.
    /// </summary>
    private void OnAssignmentStatusChanged(object sender, EventArgs e)
    {
        Context.DispatchService.InvokeAsync(SetIncidentRelationship);
    }

    private void OnIncidentContentsChanged(object sender, EventArgs e)
    {
        // This can cause SetIncidentValues to be called on a background thread,
        // which is a problem because it has to reinitialize the assigned units.
        // So schedule the update to run on the UI thread.
        // InvokeAsync is like a "Post" operation, so it won't block.
        Context.DispatchService.InvokeAsync(OnIncidentContentsChanged);
    }

    /// <summary>
    /// Runs on the UI thread through the dispatcher. The values are refreshed before
    /// IncidentUpdated fires, so listeners read the new state.
    /// </summary>
    protected virtual void OnIncidentContentsChanged()
    {
        SetIncidentValues();
        IncidentUpdated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Requires Incident to be non-null, since Incident.Priority is read without a check;
    /// UpdateIncident only calls it after setting Incident.
    /// </summary>
    protected virtual void SetIncidentValues()
    {
        Priority = Incident.Priority.Value;
        PriorityOrder = Incident.Priority.Order;
        IncidentNumber = Incident.IncidentNumber;
        ShortIncidentNumber = TextUtil.GetLastCharacters(Incident.IncidentNumber, 4);
        IncidentId = Incident.IncidentId;

        Nature = Incident.Nature?.Nature?.DisplayStringPreferDisplayValue();
        // The map graphic is labelled with the nature text.
        Label = Nature;

        ModifyingCircumstances = Incident.Nature?.ModifyingCircumstance?.ToDisplayString();
        RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));

        AddressSummary = Incident.Location?.Address?.DisplayText;
        LocationSummary = Incident.Location?.DisplayText;

        Location = Incident.Location?.Address?.Location;
        IconDefinition = Incident.Icon?.ToMapIconDefinition();
        CreatedDateTime = Incident.Created;
        UpdatedDateTime = Incident.WhenStatusDeclared;

        // Goes through the property setter so IsAssigned is notified too.
        Relationship = Incident.Relationship;
        // A closed incident always shows the fixed closed text instead of its declared status.
        Status = Incident.IsClosed ? Resources.Cad_Closed : Incident.Status?.DisplayValue;

        Area = Incident.Area?.DisplayString();
        Beat = Incident.Beat?.DisplayString();

        // The units are reinitialised on every refresh, which is why refreshes are posted to the
        // UI thread.
        AssignedUnits.Initialize(Incident);
        IsPopulated = Incident.IsPopulated;

        AgencyCode = Incident.Area?.GetAttributeValue("agency");
        var incidentAgencyId = Incident.Agency?.Id;
        // An incident with no agency counts as in the user's agency. With a unit agency key of
        // "A1": a null agency gives true, "A1" gives true and "B2" gives false.
        IsInUserAgencyOrUnknown = incidentAgencyId == null || incidentAgencyId == _cadIdentityService.GetUnitAgencyKey();
        IsClosed = Incident.IsClosed;

        // These run last because visibility and command states depend on the values and
        // permissions set above.
        UpdateIsVisibleForCurrentUnit();
        SetIncidentRelationship();
        RaiseCommandChanges();
    }

    private void PermissionsOnStateChanged(object sender, EventArgs e)
    {
        OnPermissionsChanged();
    }

    /// <summary>
    /// A permissions change can alter both what commands may run and whether the incident shows on
    /// the monitor.
    /// </summary>
    protected virtual void OnPermissionsChanged()
    {
        RaiseCommandChanges();
        UpdateIsVisibleForCurrentUnit();
    }

    private void RaiseCommandChanges()
    {
        _showDetailsCommand?.RaiseCanExecuteChanged();
        _selfAssignCommand?.RaiseCanExecuteChanged();
        _navigateExpandedCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Asks for confirmation first; only the assign button proceeds, and cancel just closes the
    /// dialog.
    /// </summary>
    protected virtual void SelfAssign()
    {
        List<MessageDialogButton> dialogButtons = new()
        {
            MessageDialogButton.DefaultButton(Resources.Cad_SelfAssignDialogBtnAssign,
                AssignToCurrentUnitAndNavigateExpanded),
            MessageDialogButton.CancelButton(Resources.Cad_SelfAssignDialogBtnCancel)
        };

        Context.ShowCadMessage(
            Resources.Cad_SelfAssignDialogTitle,
            Resources.Cad_SelfAssignDialogDescription,
            dialogButtons, MessageDialogIcon.Question
        );
    }

    /// <summary>
    /// The assignment is not awaited, so navigation starts at once. It still happens even when
    /// there is no current unit and nothing is assigned.
    /// </summary>
    protected void AssignToCurrentUnitAndNavigateExpanded()
    {
        AssignToCurrentUnit();
        NavigateExpandedView();
    }

    /// <summary>
    /// With no current unit, nothing is done and nothing is reported.
    /// </summary>
    public void AssignToCurrentUnit()
    {
        if (CadService.CurrentUnit != null)
        {
            FireAndForgetAssignToIncident();
        }
    }

    private void FireAndForgetAssignToIncident()
    {
        // The returned task is not awaited, so this returns before the assignment completes.
        CurrentUnitUpdateService.AssignToIncidentAsync(Incident);
    }

    /// <summary>
    /// Reads the relationship straight from the incident. Any value other than MyCurrent or MyStacked
    /// gives null for both strings.
    /// </summary>
    private void SetIncidentRelationship()
    {
        IncidentRelationship = Incident.Relationship switch
        {
            CadIncidentRelationship.MyCurrent => Resources.Cad_AssignedRelationship,
            CadIncidentRelationship.MyStacked => Resources.Cad_StackedRelationship,
            _ => null,
        };

        IncidentRelationshipShort = Incident.Relationship switch
        {
            CadIncidentRelationship.MyCurrent => Resources.Cad_AssignedRelationshipShort,
            CadIncidentRelationship.MyStacked => Resources.Cad_StackedRelationshipShort,
            _ => null,
        };
    }

    /// <summary>
    /// Defaults to the summary view and passes null for the second argument. The navigation task is
    /// not awaited.
    /// </summary>
    public void NavigateExpandedView(CadIncidentNavigationActions navigationActions =
        CadIncidentNavigationActions.ShowSummary)
    {
        Context.NavigationService.NavigateIncidentExpandedViewAsync(
            Incident,
            null,
            navigationActions);
    }

    /// <summary>
    /// Showing details selects the graphic and pans the map to it through the inherited
    /// SelectAndPan.
    /// </summary>
    public void ShowDetails()
    {
        SelectAndPan();
    }

    /// <summary>
    /// The flyout is built once per incident and receives this view model; DestroyFlyout clears it
    /// when the incident changes.
    /// </summary>
    public ITabDetail GetDetails()
    {
        _flyout ??= Context.ParameterizedViewModelFactory
            .CreateViewModel<CadIncidentDetailsFlyoutViewModel, CadIncidentViewModel>(this);

        return _flyout;
    }

    protected void CloseDetails()
    {
        _flyout?.CloseDetails();
    }

    /// <summary>
    /// True if the text appears in the created timestamp or location, in the incident's own
    /// content, or in any assigned unit, checked in that order and stopping at the first match. A
    /// null incident contributes false.
    /// </summary>
    public bool ContainsText(string text)
    {
        return FilterUtil.ContainsAnyFilterText(text, Created, LocationSummary)
            || (Incident?.ContainsText(text) ?? false)
            || FilterUtil.ContainsAnyFilterText(AssignedUnits.ObservableItems, text);
    }

    /// <summary>
    /// Both hooks are empty; Destroy still calls OnUnloadedInView.
    /// </summary>
    public void OnLoadedInView() { }

    public void OnUnloadedInView() { }

    /// <summary>
    /// Monitor visibility comes from permissions alone, and a null Permissions hides the incident.
    /// </summary>
    private void UpdateIsVisibleForCurrentUnit()
    {
        IsVisibleForCurrentUnit = Permissions?.CanShowOnMonitor ?? false;
    }

    /// <summary>
    /// Every item's command is scoped to the current incident and opens the expanded view with a
    /// different action.
    /// </summary>
    private IEnumerable<MenuItemViewModel> CreateContextMenu()
    {
        yield return new IncidentContextMenuItem(
            Context,
            label: Resources.Cad_ViewIncident,
            command: CreateCommand(IncidentContextMenuViewIncident, () => NavigateExpandedView()).WithAdditionalScopes(s => s.Incident(Incident)),
            icon: "IconIncident");

        yield return new IncidentContextMenuItem(
            Context,
            label: Resources.Cad_GoToMap,
            command: CreateCommand(IncidentContextMenuGoToMap, () => NavigateExpandedView(CadIncidentNavigationActions.ShowMap)).WithAdditionalScopes(s => s.Incident(Incident)),
            icon: "IconMapping");

        // Routing availability is checked only when the menu is first enumerated, because the list
        // is cached. The directions command can execute only while Location has a value.
        if (_mappingPermissions.IsMapRoutingAvailable())
            yield return new IncidentContextMenuItem(
                Context,
                label: Resources.Cad_GetDirections,
                command: CreateCommand(IncidentContextMenuGetDirections, () => NavigateExpandedView(CadIncidentNavigationActions.ShowMapAndNavigate), () => Location.HasValue).WithAdditionalScopes(s => s.Incident(Incident)),
                icon: "IconRoute");

        yield return new IncidentContextMenuItem(
            Context,
            label: Resources.Cad_MoreInformation,
            command: CreateCommand(IncidentContextMenuMoreInformation, () => NavigateExpandedView(CadIncidentNavigationActions.ShowMoreInfoTab))
                .WithAdditionalScopes(s => s.Incident(Incident)),
            icon: "IconInformation");
    }

    /// <summary>
    /// Passes a logger created for this item type and the same fixed settings to all four context
    /// menu entries.
    /// </summary>
    private class IncidentContextMenuItem : MenuItemViewModel
    {
        public IncidentContextMenuItem(
            IUiContext uiContext,
            string label,
            ActionCommandBase command,
            string icon
        )
            : base(
                uiContext.LoggerFactory.CreateLogger<IncidentContextMenuItem>(),
                uiContext,
                label,
                command,
                icon,
                index: 0
            )
        {
        }
    }

    /// <summary>
    /// The base teardown runs first, then the incident subscriptions and the flyout. The injected
    /// assigned units are destroyed here too, so this view model owns them.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        OnUnloadedInView();
        DestroyIncident();
        DestroyFlyout();
        AssignedUnits.Destroy();
    }
}

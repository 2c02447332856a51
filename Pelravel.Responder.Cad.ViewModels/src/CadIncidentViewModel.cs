/*
 * Mirrors one dispatched incident as bindable, map-placed view state for the monitor lists and the
 * map. Initialize hands the model to UpdateIncident, which moves the incident subscriptions to the
 * new incident, drops any cached details flyout, and copies the incident's fields into properties
 * through SetIncidentValues. Incident, unit and session events are queued onto the UI context's
 * dispatch service before any state is touched. Current-unit and pending-transaction events are
 * attached only between OnLoadedInView and OnUnloadedInView and only update the self-assign
 * command. Self-assigning confirms through a dialog, starts the assignment and then opens the
 * expanded incident view. Destroy must be called to detach every handler the instance added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Esri.ArcGISRuntime.Geometry;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Service.App;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using ResponderMapPoint=Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable.MapPoint;

namespace Pelravel.Responder.Cad.ViewModels
{
    /// <summary>
    /// Incident Monitor view of an incident.
    /// </summary>
    public class CadIncidentViewModel : MapGraphicItemViewModel<ICadIncident>, ICadMonitorIncident, ICadIncidentAgencyInfo
    {
        /// <summary>
        /// Raised after a content change has been copied into the properties on the UI thread, so
        /// listeners read refreshed values.
        /// </summary>
        public event EventHandler IncidentUpdated;
        private readonly ILogger<CadIncidentViewModel> _logger;
        private readonly ICadIdentityService _cadIdentityService;
        /// <summary>
        /// The three commands are created on first read, so each field stays null until then; code
        /// that requeries _selfAssignCommand uses ?. for that reason.
        /// </summary>
        private ActionCommand _showDetailsCommand;
        private ActionCommand _selfAssignCommand;
        private ActionCommand _navigateExpandedCommand;

        /// <summary>
        /// The incident this view tracks.
        /// </summary>
        public ICadIncident Incident { get; private set; }

        private string _priority;
        private int? _priorityOrder;
        private string _incidentId;
        private string _nature;
        private string _modifyingCircumstances;
        private string _locationSummary;
        private DateTimeOffset? _createdDateTime;
        private DateTimeOffset? _updatedDateTime;
        private CadIncidentRelationship _relationship;

        // calculated values
        /// <summary>
        /// Lazily calculated and cached
        /// </summary>
        private CadIncidentDetailsFlyoutViewModel _flyout;
        private string _status;
        private string _beat;
        private string _incidentNumber;
        private string _incidentRelationship;
        private bool _allUnitsFit;
        private bool _isDestroyed;
        private string _agencyCode;
        private bool _isInUserAgencyOrUnknown;
        private bool _isVisibleForCurrentUnit;
        private IEnumerable<MenuItemViewModel> _contextMenu;

        public override string Id => IncidentId;

        public string IncidentNumber
        {
            get { return _incidentNumber; }
            private set { SetProperty(ref _incidentNumber, value); }
        }

        public string Priority
        {
            get { return _priority; }
            private set { SetProperty(ref _priority, value); }
        }

        public int? PriorityOrder
        {
            get { return _priorityOrder; }
            private set { SetProperty(ref _priorityOrder, value); }
        }

        public CadIncidentRelationship Relationship
        {
            get { return _relationship; }
            set
            {
                // SetProperty returns true only when the value actually changed, and only then is
                // the derived IsAssigned announced.
                if (SetProperty(ref _relationship, value))
                {
                    RaisePropertyChanged(nameof(IsAssigned));
                }
            }
        }

        public bool IsAssigned => _relationship == CadIncidentRelationship.Assigned;

        public string Status
        {
            get { return _status; }
            private set { SetProperty(ref _status, value); }
        }

        public string Beat
        {
            get { return _beat; }
            private set { SetProperty(ref _beat, value); }
        }

        public string IncidentId
        {
            get { return _incidentId; }
            protected set { SetProperty(ref _incidentId, value); }
        }

        public string Nature
        {
            get { return _nature; }
            private set { SetProperty(ref _nature, value); }
        }

        public string ModifyingCircumstances
        {
            get { return _modifyingCircumstances; }
            private set { SetProperty(ref _modifyingCircumstances, value); }
        }

        /// <summary>
        /// Computed on every read; SetIncidentValues raises its change itself, because setting
        /// Nature or ModifyingCircumstances does not.
        /// </summary>
        public string NatureAndModifyingCircumstances => TextUtil.ConcatenateWithSeparator(InfrastructureResources.Infrastructure_VerticalSeparator, Nature, ModifyingCircumstances);

        public string LocationSummary
        {
            get { return _locationSummary; }
            private set { SetProperty(ref _locationSummary, value); }
        }

        public DateTimeOffset? CreatedDateTime
        {
            get { return _createdDateTime; }
            private set { SetProperty(ref _createdDateTime, value); }
        }

        /// <summary>
        /// Display text formatted from CreatedDateTime by DateParsing.
        /// </summary>
        public string Created => DateParsing.ToTimestampDisplayValue(CreatedDateTime);

        public DateTimeOffset? UpdatedDateTime
        {
            // The value is stored as received and converted to local time only when read.
            get { return _updatedDateTime?.ToLocalTime(); }
            private set { SetProperty(ref _updatedDateTime, value); }
        }

        public string IncidentRelationship
        {
            get { return _incidentRelationship; }
            private set { SetProperty(ref _incidentRelationship, value); }
        }

        public bool AllUnitsFit
        {
            get { return _allUnitsFit; }
            set { SetProperty(ref _allUnitsFit, value); }
        }

        public string AgencyCode
        {
            get { return _agencyCode; }
            private set { SetProperty(ref _agencyCode, value); }
        }

        public bool IsInUserAgencyOrUnknown
        {
            get { return _isInUserAgencyOrUnknown; }
            private set { SetProperty(ref _isInUserAgencyOrUnknown, value); }
        }

        public CadIncidentAssignedUnitsViewModel AssignedUnits { get; }

        // can be null. this is used to set a value for the flyouts.
        public CadMonitorSearchFilter Filter { get; private set; }

        /// <summary>
        /// The iterator runs once and its items are kept as a list, so the same menu items and
        /// commands are reused on every later read.
        /// </summary>
        public virtual IEnumerable<MenuItemViewModel> ContextMenu => _contextMenu ?? (_contextMenu = CreateContextMenu().ToList());

        public ActionCommand ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand(ShowDetails));

        public ActionCommand NavigateExpandedCommand => _navigateExpandedCommand ?? (_navigateExpandedCommand = new ActionCommand(() => NavigateExpandedView(CadExpandedIncidentActions.ShowSummary)));


        /// <summary>
        /// The can-execute check re-reads CanSelfAssign, so the command must be requeried whenever
        /// any of its inputs changes.
        /// </summary>
        public ActionCommand SelfAssignCommand => _selfAssignCommand ?? (_selfAssignCommand = new ActionCommand(SelfAssign, () => CanSelfAssign));

        /// <summary>
        /// True only when a unit is logged on, that unit has no current incident, the incident's
        /// permissions allow self-assign and no unit update is running; a null Incident makes the
        /// permission test false.
        /// </summary>
        public bool CanSelfAssign => CadService.CurrentUnit != null && CadService.CurrentIncident == null && Incident?.Permissions.CanSelfAssign == true &&
                                     CurrentUnitUpdateService.IsUpdateInProgress == false;

        public bool IsVisibleForCurrentUnit
        {
            get { return _isVisibleForCurrentUnit; }
            set { SetProperty(ref _isVisibleForCurrentUnit, value); }
        }

        protected IUiContext Context { get; }
        protected ICadService CadService { get; }
        protected ICurrentUnitUpdateService CurrentUnitUpdateService { get; }

        /// <summary>
        /// The session handler attached here stays for the whole lifetime of the instance and is
        /// removed only in Destroy.
        /// </summary>
        public CadIncidentViewModel(ILogger<CadIncidentViewModel> logger,
                                    IUiContext uiContext,
                                    ICadService cadService,
                                    ICurrentUnitUpdateService currentUnitUpdateService,
                                    CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
                                    ICadIdentityService cadIdentityService)
        {
            _logger = logger;
            _cadIdentityService = cadIdentityService;
            Context = uiContext;
            AssignedUnits = cadIncidentAssignedUnits;
            CadService = cadService;
            CurrentUnitUpdateService = currentUnitUpdateService;
            CadService.CurrentSession.SessionChanged += OnCurrentSessionChanged;
        }

        public override void Initialize(IMapContext context, IMapGraphic graphic, ICadIncident model)
        {
            // The base initializes first because SetIncidentValues assigns Label, Location and
            // IconDefinition, which are inherited members.
            base.Initialize(context, graphic, model);
            UpdateIncident(model);
        }

        /// <summary>
        /// The filter is also handed to the assigned-units list so it is filtered the same way;
        /// Filter itself may be null.
        /// </summary>
        public void InitialiseFilter(CadMonitorSearchFilter filter)
        {
            Filter = filter;
            AssignedUnits?.InitialiseFilter(filter);
        }

        protected void UpdateIncident(ICadIncident incident)
        {
            // Passing the same incident again changes nothing. A different one has the old
            // handlers removed and the flyout destroyed, so GetDetails later builds a new flyout
            // for the new incident. A null incident detaches the old handlers and subscribes and
            // refreshes nothing.
            if (!Equals(Incident, incident))
            {
                DestroyIncident();
                DestroyFlyout();
                if (incident != null)
                {
                    Incident = incident;
                    Incident.ContentsChanged += OnIncidentContentsChanged;
                    Incident.AssignedUnits.UnitStatusChanged += OnAssignmentStatusChanged;
                    SetIncidentValues();
                }
            }
        }

        /// <summary>
        /// Removes both handlers but leaves the Incident reference in place.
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
            if (_flyout != null)
            {
                _flyout.Destroy();
                _flyout = null;
            }
        }

        /// <summary>
        /// A unit status change only recomputes the relationship text, not the full set of values.
        /// </summary>
        private void OnAssignmentStatusChanged(object sender, EventArgs e)
        {
            Context.DispatchService.InvokeAsync(SetIncidentRelationship);
        }

        private void OnIncidentContentsChanged(object sender, EventArgs e)
        {
            // Queues the full refresh on the UI context's dispatch service instead of changing
            // bound properties from the thread that raised the event.
            Context.DispatchService.InvokeAsync(OnIncidentContentsChanged);
        }

        protected virtual void OnIncidentContentsChanged()
        {
            // The values are refreshed first, then self-assign is re-evaluated, then
            // IncidentUpdated is raised, so handlers see the new state.
            SetIncidentValues();
            RaisePropertyChanged(nameof(CanSelfAssign));
            SelfAssignCommand.RaiseCanExecuteChanged();
            IncidentUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Requires a non-null Incident; Priority is dereferenced without a check, while the
        /// optional parts use ?. and yield null.
        /// </summary>
        protected virtual void SetIncidentValues()
        {

            Priority = Incident.Priority.Value;
            PriorityOrder = Incident.Priority.Order;
            IncidentNumber = Incident.IncidentNumber;
            IncidentId = Incident.IncidentId;
            Nature = Incident.Nature?.Nature?.ToDisplayString();
            // The nature text also serves as the graphic's label.
            Label = Nature;
            ModifyingCircumstances = Incident.Nature?.ModifyingCircumstance?.ToDisplayString();
            RaisePropertyChanged(nameof(NatureAndModifyingCircumstances));
            LocationSummary = Incident.Location?.DisplayText;
            Location = Incident.Location?.Address?.Location;
            // Null when the incident has no icon.
            IconDefinition = Incident.Icon?.ToMapIconDefinition(56d);
            CreatedDateTime = Incident.Created;
            UpdatedDateTime = Incident.WhenStatusDeclared;
            Relationship = Incident.Relationship;
            Status = Incident.Status?.DisplayValue;
            Beat = Incident.Beat?.Code1;
            // The assigned-units list is rebuilt from the incident on every refresh.
            AssignedUnits.Initialize(Incident);

            
            // Read from the area's "agency" attribute; null when the incident has no area.
            AgencyCode = Incident.Area?.GetAttributeValue("agency");

            var agencyId = Incident.Agency?.Id;
            // An incident with no agency id counts as in the user's agency, as does one whose id
            // matches the unit's agency key; any other id gives false.
            IsInUserAgencyOrUnknown = agencyId == null || agencyId == _cadIdentityService.GetUnitAgencyKey();

            // Visibility is recomputed before the relationship text is set.
            UpdateIsVisibleForCurrentUnitUnsafe();
            SetIncidentRelationship();
        }

        /// <summary>
        /// Handlers on this and the next event are attached only while loaded in a view; both queue
        /// their work on the UI dispatcher.
        /// </summary>
        private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> e)
        {
            Context.DispatchService.InvokeAsync(OnCurrentUnitChanged);
        }

        private void CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged(object sender, EventArgs e)
        {
            Context.DispatchService.InvokeAsync(OnCurrentUnitPendingTransactionChanged);
        }

        // Alway called on the UI thread
        protected virtual void OnCurrentUnitPendingTransactionChanged()
        {
            _selfAssignCommand?.RaiseCanExecuteChanged();
        }

        // Alway called on the UI thread
        protected virtual void OnCurrentUnitChanged()
        {
            _selfAssignCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Prompts to assign the current unit to this incident.
        /// </summary>
        protected virtual void SelfAssign()
        {
            // Only the Assign button carries an action; Cancel closes the dialog without doing
            // anything.
            var buttons = new List<MessageDialogButton>()
                          {
                              MessageDialogButton.DefaultButton(Resources.Cad_SelfAssignDialogBtnAssign, AssignToCurrentUnitAndNavigateExpanded),
                              MessageDialogButton.CancelButton(Resources.Cad_SelfAssignDialogBtnCancel)
                          };
            Context.DialogService.ShowMessage(Resources.Cad_SelfAssignDialogTitle, Resources.Cad_SelfAssignDialogDescription, buttons);
        }

        /// <summary>
        /// Assign to incident navigated to expanded view with Incident Summary tab open for user feedback
        /// </summary>
        protected void AssignToCurrentUnitAndNavigateExpanded()
        {
            // The assignment is started but not awaited, so navigation to the summary tab happens
            // at once and the summary shows the outcome.
            AssignToCurrentUnit();
            NavigateExpandedView(CadExpandedIncidentActions.ShowSummary);
        }

        /// <summary>
        /// assign to this incident while logged onto current unit
        /// </summary>
        public void AssignToCurrentUnit()
        {
            // Checked again at confirm time, since the unit may have logged off while the dialog
            // was open; with no unit this does nothing.
            if (CadService.CurrentUnit != null)
            {
                FireAndForgetAssignToIncident();
            }
        }

        private void FireAndForgetAssignToIncident()
        {
            // The returned task is discarded, so this returns before the assignment completes.
            CurrentUnitUpdateService.AssignToIncidentAsync(Incident);
        }

        private void SetIncidentRelationship()
        {
            string relationship;
            // Only Assigned and Stacked produce text; every other relationship leaves
            // IncidentRelationship null.
            switch (Incident.Relationship)
            {
                case CadIncidentRelationship.Assigned:
                    relationship = Resources.Cad_AssignedRelationship;
                    break;
                case CadIncidentRelationship.Stacked:
                    relationship = Resources.Cad_StackedRelationship;
                    break;
                default:
                    relationship = null;
                    break;
            }

            IncidentRelationship = relationship;
        }

        /// <summary>
        /// Navigate to the dedicated view for this incident.
        /// </summary>
        public async void NavigateExpandedView(CadExpandedIncidentActions actions = CadExpandedIncidentActions.ShowSummary)
        {
            await Context.NavigationService.NavigateIncidentExpandedViewAsync(Incident, actions: actions);
        }

        public void ShowDetails()
        {
            // Details are shown by selecting the graphic and panning the map to it.
            SelectAndPan();
        }

        public ITabDetail GetDetails()
        {
            // Built once by the factory with this view model as its parameter and cached until an
            // incident change or Destroy discards it.
            if (_flyout == null)
            {
                _flyout = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsFlyoutViewModel, CadIncidentViewModel>(this);
            }
            return _flyout;
        }

        protected void CloseDetails()
        {
            _flyout?.CloseDetails();
        }

        public bool ContainsText(string text)
        {
            // Matches when the text is found in the created display or location summary, in the
            // incident's own text search, or in any assigned unit item; a null Incident
            // contributes false.
            return FilterUtil.ContainsAnyFilterText(text, Created, LocationSummary) ||
                   (Incident?.ContainsText(text) ?? false) ||
                   FilterUtil.ContainsAnyFilterText(AssignedUnits.ObservableItems, text);
        }

        public void OnLoadedInView()
        {
            // Detaching first keeps repeated load calls from attaching the handlers twice, since
            // removing an unattached handler has no effect.
            OnUnloadedInView();
            // After Destroy nothing is re-attached, even if the view loads the item again.
            if (!_isDestroyed)
            {
                CadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
                CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged += CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
                // The unit state may have changed while unloaded, so the command is requeried.
                _selfAssignCommand?.RaiseCanExecuteChanged();
            }
        }

        public void OnUnloadedInView()
        {
            CadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
            CurrentUnitUpdateService.CurrentUnitPendingTransactionChanged -= CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
        }

        private void OnCurrentSessionChanged(object sender, EventArgs e)
        {
            Context.DispatchService.InvokeAsync(UpdateIsVisibleForCurrentUnitUnsafe);
        }

        private void UpdateIsVisibleForCurrentUnitUnsafe()
        {
            // Visible when this unit is assigned or stacked on the incident, or when the
            // incident's area is among the session's monitor areas; with no area a null id is
            // passed.
            IsVisibleForCurrentUnit = Incident.Relationship == CadIncidentRelationship.Assigned || Incident.Relationship == CadIncidentRelationship.Stacked ||
                                      CadService.CurrentSession.IsInMonitorAreas(Incident.Area?.Id);
        }

        private IEnumerable<MenuItemViewModel> CreateContextMenu()
        {
            yield return new MenuItemViewModel(_logger, Resources.Cad_ViewIncident, new ActionCommand(() => NavigateExpandedView(CadExpandedIncidentActions.ShowSummary)),
                                               "IconIncident");
            yield return new MenuItemViewModel(_logger, Resources.Cad_MoreInfo, new ActionCommand(()=>NavigateExpandedView(CadExpandedIncidentActions.ShowMoreInfoTab)), "IconInformation");
            yield return new MenuItemViewModel(_logger, Resources.Cad_GoToMap, new ActionCommand(() => NavigateExpandedView(CadExpandedIncidentActions.ShowMap)), "IconMapping");
            yield return new MenuItemViewModel(_logger, Resources.Cad_GetDirections,
                                               new ActionCommand(() => NavigateExpandedView(CadExpandedIncidentActions.ShowMapAndNavigate), () => Location.HasValue),
                                               "IconRoute");
        }

        public override void Destroy()
        {
            // The destroyed flag is set before detaching, so a later OnLoadedInView cannot
            // subscribe again.
            base.Destroy();
            _isDestroyed = true;
            
            OnUnloadedInView();
            DestroyIncident();
            DestroyFlyout();
            AssignedUnits.Destroy();

            // Session handler is removed only when a session is present.
            if (CadService.CurrentSession != null)
            {
                CadService.CurrentSession.SessionChanged -= OnCurrentSessionChanged;
            }
        }
    }
}

/*
 * Wraps one CAD unit model as a map graphic item and a row in the units monitor, copying its call
 * sign, status, incident, assignment and agency data into bindable properties. Model events and
 * session changes are marshalled through the dispatcher before properties are refreshed.
 * IsVisibleForCurrentUnit, IsAssignedWithCurrent and HasAssignments feed the units list's live
 * filter, and HasIncident, StatusCategoryCode and CallSign feed its sort. Initialize must run
 * before use, because it sets the model, attaches model events and fills every value. Destroy
 * detaches everything that the constructor and Initialize attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadUnitViewModel :
        MapGraphicItemViewModel<ICadUnit>,
        IUnitBadgeInfoFiltered,
        ICadMonitorUnit
    {
        private readonly ICadIdentityService _cadIdentityService;
        private readonly IUiContext _uiContext;
        /// <summary>
        /// Kept so that the session-change handler added in the constructor can be removed in
        /// Destroy.
        /// </summary>
        private readonly ICadCurrentSession _currentSession;

        private ActionCommand? _closeDetailsCommand;
        private ActionCommand? _showDetailsCommand;

        private string? _callSign;
        private StatusCategoryCode _statusCategoryCode;
        private string? _statusAbbreviation;
        private bool _hasIncident;
        private bool _isAssignedWithCurrent;
        private bool _hasAssignments;
        private bool _isVisibleForCurrentUnit;
        private string? _agencyCode;
        private bool _isInUserAgencyOrUnknown;
        private bool _showIncidentInfo;
        /// <summary>
        /// Built lazily by Fields and thrown away whenever ShowIncidentInfo changes.
        /// </summary>
        private CadUnitFieldsViewModel? _fields;

        public CadUnitViewModel(
            IUiContext uiContext,
            ICadIdentityService cadIdentityService,
            ICadService cadService,
            CadUnitAssignedIncidentsViewModel assignedIncidentsViewModel)
        {
            _uiContext = uiContext;
            _cadIdentityService = cadIdentityService;
            _currentSession = cadService.CurrentSession;
            // Defaults to showing incident info. The field is set directly, so no Fields rebuild
            // happens here.
            _showIncidentInfo = true;
            AssignedIncidents = assignedIncidentsViewModel;

            // Attached in the constructor, before Initialize has set the model, and detached in
            // Destroy.
            _currentSession.SessionChanged += CurrentSessionOnSessionChanged;
        }

        private void CurrentSessionOnSessionChanged(object? sender, EventArgs e)
        {
            // Recomputes visibility against the session's monitor areas on the dispatcher. The
            // discard drops the returned task.
            _ = _uiContext.DispatchService.InvokeAsync(UpdateIsVisibleForCurrentUnitUnsafe);
        }

        /// <summary>
        /// The unit id is the same key that CadUnitsViewModel uses for its layer.
        /// </summary>
        public override string Id => Model.UnitId;
        /// <summary>
        /// Created on first read with the current ShowIncidentInfo value, and cached until
        /// OnShowIncidentInfoChanged clears it.
        /// </summary>
        public CadUnitFieldsViewModel Fields => _fields ??= new(Model, _uiContext, ShowIncidentInfo);
        public CadUnitAssignedIncidentsViewModel AssignedIncidents { get; }

        public string? CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        public StatusCategoryCode StatusCategoryCode
        {
            get => _statusCategoryCode;
            private set
            {
                SetProperty(ref _statusCategoryCode, value);
                // Signals StatusAbbreviation as well, whether or not SetProperty changed the
                // category.
                RaisePropertyChanged(nameof(StatusAbbreviation));
            }
        }

        public bool HasIncident
        {
            get => _hasIncident;
            private set => SetProperty(ref _hasIncident, value);
        }

        public string? StatusAbbreviation
        {
            get => _statusAbbreviation;
            private set => SetProperty(ref _statusAbbreviation, value);
        }

        /// <summary>
        /// Read from the assigned incidents. The change notification for it is raised by
        /// PrimaryUnitChanged.
        /// </summary>
        public bool IsPrimary => AssignedIncidents.IsUnitPrimaryForCurrent;

        public string? AgencyCode
        {
            get => _agencyCode;
            private set => SetProperty(ref _agencyCode, value);
        }

        public bool IsInUserAgencyOrUnknown
        {
            get => _isInUserAgencyOrUnknown;
            private set => SetProperty(ref _isInUserAgencyOrUnknown, value);
        }

        public bool IsAssignedWithCurrent
        {
            get => _isAssignedWithCurrent;
            private set => SetProperty(ref _isAssignedWithCurrent, value);
        }

        public bool HasAssignments
        {
            get => _hasAssignments;
            private set => SetProperty(ref _hasAssignments, value);
        }

        /// <summary>
        /// Stays null unless InitialiseFilter is given a filter. CadUnitsViewModel never passes
        /// one.
        /// </summary>
        public CadMonitorSearchFilter? Filter { get; private set; }

        /// <summary>
        /// Returns a new empty list on every read.
        /// </summary>
        public IEnumerable<MenuItemViewModel> ContextMenu => new List<MenuItemViewModel>();
        public ActionCommand ShowDetailsCommand => _showDetailsCommand ??= new ActionCommand(ShowDetails);
        public ActionCommand CloseDetailsCommand => _closeDetailsCommand ??= new ActionCommand(CloseDetails);
        
        public bool IsVisibleForCurrentUnit
        {
            get => _isVisibleForCurrentUnit;
            private set => SetProperty(ref _isVisibleForCurrentUnit, value);
        }
        
        public bool ShowIncidentInfo
        {
            get => _showIncidentInfo;
            set
            {
                // Fields are rebuilt only when the value actually changed.
                if (SetProperty(ref _showIncidentInfo, value))
                {
                    OnShowIncidentInfoChanged();
                }
            }
        }

        public override void Initialize(IMapContext context, IMapGraphic graphic, ICadUnit model)
        {
            // The base call comes first so that Model is available. AssignedIncidents is
            // initialised before SetUnitValues reads CurrentIncident.
            base.Initialize(context, graphic, model);
            // Unit graphics draw above graphics with a lower ZIndex.
            graphic.ZIndex = 10000;
            AssignedIncidents.Initialize(model);
            AssignedIncidents.RegisterPropertyChangeEvent(nameof(AssignedIncidents.IsUnitPrimaryForCurrent), PrimaryUnitChanged);
            Model.ContentsChanged += UnitOnContentsChanged;
            Model.LocationUpdated += UnitOnLocationUpdated;

            // Fills all properties immediately, rather than waiting for the first ContentsChanged
            // event.
            SetUnitValues();
        }

        public void InitialiseFilter(CadMonitorSearchFilter? filter = null)
        {
            Filter = filter;
        }

        private void OnShowIncidentInfoChanged()
        {
            if (_fields is not null)
            {
                // The old fields object is destroyed before it is dropped. The next read of Fields
                // builds one with the new flag.
                _fields.Destroy();
                _fields = null;
            }
            
            RaisePropertyChanged(nameof(Fields));
        }

        public ITabDetail? GetDetails()
        {
            return this;
        }

        public void ShowDetails()
        {
            SelectAndPan();
        }

        public void CloseDetails()
        {
            UnSelect();
        }

        public void OnDetailsOpened()
        {
            // Paired with Unsubscribe in OnDetailsClosed, so the model is subscribed only while
            // details are open.
            Model.Subscribe(this);
        }

        public void OnDetailsClosed()
        {
            Model.Unsubscribe(this);
        }

        public bool ContainsText(string text) => Model.ContainsText(text);

        private void UnitOnLocationUpdated(object? sender, EventArgs e)
        {
            _ = _uiContext.DispatchService.InvokeAsync(SetUnitLocation);
        }

        private void UnitOnContentsChanged(object? sender, EventArgs e)
        {
            _ = _uiContext.DispatchService.InvokeAsync(SetUnitValues);
        }

        private void SetUnitValues()
        {
            // When neither details nor a summary is available, the descriptive properties keep
            // their previous values, and only assignment, visibility and location are updated.
            if (Model.DetailsAvailable || Model.SummaryAvailable)
            {
                CallSign = Model.CallSign;
                StatusCategoryCode = Model.StatusCategory.ToStatusCategoryCode();
                StatusAbbreviation = Model.Status?.DisplayValue;
                // For call sign "M12" and abbreviation "AVL" the label is "M12-AVL". A null
                // abbreviation gives "M12-", because string concatenation treats null as empty.
                Label = CallSign + "-" + StatusAbbreviation;
                HasIncident = AssignedIncidents.CurrentIncident != null;
                HasAssignments = Model.AssignedIncidents.HasAssignments;
                // Falls back to AgencyKey when Agency is null or its Code1 is null.
                AgencyCode = Model.Agency?.Code1 ?? Model.AgencyKey;
                IsInUserAgencyOrUnknown = Model.Agency.IsInUserAgencyOrUnknown(_cadIdentityService);
            }

            IsAssignedWithCurrent = Model.IsAssignedWithCurrent;

            UpdateIsVisibleForCurrentUnitUnsafe();
            
            SetUnitLocation();
        }

        private void UpdateIsVisibleForCurrentUnitUnsafe()
        {
            // Visible when assigned with the current unit, or when any area key is in the
            // session's monitor areas. Null AreaKeys counts as false. With AreaKeys N and S, and
            // only S monitored, the result is true.
            IsVisibleForCurrentUnit = IsAssignedWithCurrent || (Model.AreaKeys?.Any(x => _currentSession.IsInMonitorAreas(x)) ?? false);
        }

        private void SetUnitLocation()
        {
            Location = Model.Location;
            // The icon definition is refreshed from the model together with the location.
            IconDefinition = Model.Icon.ToMapIconDefinition();
        }

        private void PrimaryUnitChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Guards against notifications for other property names.
            if (e.PropertyName == nameof(AssignedIncidents.IsUnitPrimaryForCurrent))
            {
                RaisePropertyChanged(nameof(IsPrimary));
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // Detaches every handler that the constructor and Initialize attached. CloseDetails
            // then unselects the unit before the fields are destroyed.
            _currentSession.SessionChanged -= CurrentSessionOnSessionChanged;
            Model.ContentsChanged -= UnitOnContentsChanged;
            Model.LocationUpdated -= UnitOnLocationUpdated;
            AssignedIncidents.RemovePropertyChangeEvent(nameof(AssignedIncidents.IsUnitPrimaryForCurrent), PrimaryUnitChanged);
            AssignedIncidents.Destroy();
            CloseDetails();
            _fields?.Destroy();
        }
    }
}

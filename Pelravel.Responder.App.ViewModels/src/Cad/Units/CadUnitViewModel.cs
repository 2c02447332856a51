/*
 * Wraps one CAD unit as a map graphic item and copies the unit's call sign, status, agency and
 * assignment facts into bindable properties and a map label. Initialize must run first: it binds
 * the graphic and model, sets up the assigned-incidents view model, subscribes to the unit's
 * change events and creates Fields, which both SetUnitValues and IncidentContext changes write to.
 * Content, location and session events are replayed through the UI dispatcher onto SetUnitValues,
 * SetUnitLocation or the visibility update. Destroy reverses every subscription, unselects the
 * item and destroys the child view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using System.Collections.Generic;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public class CadUnitViewModel : MapGraphicItemViewModel<ICadUnit>,
    IUnitBadgeInfoFiltered, ICadMapUnit, ITabDetail
{
    private readonly ICadIdentityService _cadIdentityService;

    /// <summary>
    /// Taken from the CAD service at construction; it answers monitor-area membership for the
    /// visibility check and raises SessionChanged.
    /// </summary>
    private readonly ICadCurrentSession _currentSession;

    private ActionCommandBase? _closeDetailsCommand;

    /// <summary>
    /// Both command fields are created lazily on first read of their properties and reused
    /// afterwards.
    /// </summary>
    private ActionCommandBase? _showDetailsCommand;
    private CadUnitFieldsViewModel? _fields;
    /// <summary>
    /// Null when no incident context is set, which makes ShowIncidentInfo true.
    /// </summary>
    private ICadIncidentKey? _incidentContext;

    private string? _callSign;
    private StatusCategoryCode _statusCategoryCode;
    private bool _hasIncident;
    private string? _statusAbbreviation;
    private string? _statusComment;
    private DateTimeOffset? _lastUpdatedTime;
    private string? _agencyCode;
    private bool _isInUserAgencyOrUnknown;
    private bool _isAssignedWithCurrent;
    private bool _hasAssignments;
    private bool _isVisibleForCurrentUnit;

    public CadUnitViewModel(ILogger<CadUnitViewModel> logger,
        IUiContext uiContext,
        ICadIdentityService cadIdentityService,
        ICadService cadService,
        CadUnitAssignedIncidentsViewModel assignedIncidentsViewModel) : base(logger, uiContext)
    {
        _cadIdentityService = cadIdentityService;
        _currentSession = cadService.CurrentSession;
        AssignedIncidents = assignedIncidentsViewModel;

        // This subscription lasts for the object's whole life and is removed only in Destroy, so
        // the session keeps this view model referenced until Destroy is called.
        _currentSession.SessionChanged += CurrentSessionOnSessionChanged;
    }

    public override string Id
    {
        get
        {
            return Model.UnitId;
        }
    }

    public bool IsMapItem
    {
        get { return true; }
    }

    public CadUnitFieldsViewModel? Fields
    {
        get => _fields;
        private set => SetProperty(ref _fields, value);
    }
    public CadUnitAssignedIncidentsViewModel AssignedIncidents { get; }

    public string? CallSign
    {
        get => _callSign;
        private set => SetProperty(ref _callSign, value);
    }

    public StatusCategoryCode StatusCategoryCode
    {
        get => _statusCategoryCode;
        // The StatusAbbreviation notification is raised on every assignment, whether or not the
        // category changed, because the SetProperty result is not checked.
        private set
        {
            SetProperty(ref _statusCategoryCode, value);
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
    /// Reads through to the assigned-incidents view model; PrimaryUnitChanged raises the
    /// notification for it when that source changes.
    /// </summary>
    public bool IsPrimary => AssignedIncidents.IsUnitPrimaryForCurrent;

    public string? StatusComment
    {
        get => _statusComment;
        private set => SetProperty(ref _statusComment, value);
    }

    public DateTimeOffset? LastUpdatedTime
    {
        get => _lastUpdatedTime;
        private set => SetProperty(ref _lastUpdatedTime, value);
    }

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

    public CadMonitorSearchFilter? Filter { get; private set; }

    /// <summary>
    /// Builds a new, empty list on every read.
    /// </summary>
    public IEnumerable<MenuItemViewModel> ContextMenu => new List<MenuItemViewModel>
    {
    };

    public ICommand ShowDetailsCommand
    {
        get
        {
            // The unit is added as an extra scope, and the command is cached in its backing field
            // after the first read.
            return _showDetailsCommand ??= CreateCommand(
                UserAction.CallSignDetailsOpenMap,
                ShowDetails)
                    .WithAdditionalScopes(s => s.Unit(Model));
        }
    }

    public ICommand CloseDetailsCommand
    {
        get
        {
            return _closeDetailsCommand ??= CreateCommand(
                    UserAction.CallSignDetailsCloseMap,
                    CloseDetails)
                    .WithAdditionalScopes(s => s.Unit(Model));
        }
    }

    public bool IsVisibleForCurrentUnit
    {
        get => _isVisibleForCurrentUnit;
        private set => SetProperty(ref _isVisibleForCurrentUnit, value);
    }

    // Hide information for the current unit if opened from the incident detail summary
    public ICadIncidentKey? IncidentContext
    {
        get => _incidentContext;
        set
        {
            // Fields is updated only when the context really changes; because
            // OnShowIncidentInfoChanged dereferences Fields, this may be set only after
            // Initialize.
            if (SetProperty(ref _incidentContext, value))
            {
                OnShowIncidentInfoChanged();
            }
        }
    }

    /// <summary>
    /// Example: with context K, the result is false only if the current incident's dispatch key
    /// equals K; any other key, or no current incident, gives true, and a null context always gives
    /// true.
    /// </summary>
    public bool ShowIncidentInfo => _incidentContext switch
    {
        null => true,
        _ => !Equals(_incidentContext, AssignedIncidents?.CurrentIncident?.Model?.Incident?.IncidentDispatchKey)
    };
    public override void Initialize(IMapContext context, IMapGraphic graphic, ICadUnit model)
    {
        // Binds context, graphic and model first, because every later step reads Model.
        base.Initialize(context, graphic, model);

        graphic.ZIndex = 10000;
        AssignedIncidents.Initialize(model);
        // Keeps IsPrimary in step with the assigned incidents; Destroy removes this registration
        // again.
        AssignedIncidents.RegisterPropertyChangeEvent(nameof(AssignedIncidents.IsUnitPrimaryForCurrent), PrimaryUnitChanged);

        Model.ContentsChanged += UnitOnContentsChanged;
        Model.LocationUpdated += UnitOnLocationUpdated;

        // Fields must exist before SetUnitValues, which ends by writing ShowIncidentFields through
        // it.
        Fields = new CadUnitFieldsViewModel(Model, _uiContext.LoggerFactory.CreateLogger<CadUnitFieldsViewModel>(), _uiContext);

        // Fills every property once from the current model state; later changes arrive through the
        // content and location events.
        SetUnitValues();
    }
    /// <summary>
    /// Stores the filter as given; calling with no argument leaves it null.
    /// </summary>
    public void InitialiseFilter(CadMonitorSearchFilter? filter = default)
    {
        Filter = filter;
    }

    public ITabDetail GetDetails()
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

    /// <summary>
    /// The model keeps this subscription while details are open; OnDetailsClosed must follow to
    /// remove it.
    /// </summary>
    public void OnDetailsOpened()
    {
        Model.Subscribe(this);
    }

    public void OnDetailsClosed()
    {
        Model.Unsubscribe(this);
    }

    public bool ContainsText(string text)
    {
        return Model.ContainsText(text);
    }

    private void UnitOnLocationUpdated(object? sender, EventArgs e)
    {
        // Model events are not assumed to be on the UI thread, so the location update is queued on
        // the dispatcher instead of running here.
        _uiContext.DispatchService.InvokeAsync(SetUnitLocation);
    }

    private void UnitOnContentsChanged(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(SetUnitValues);
    }

    private void SetUnitValues()
    {
        // Descriptive fields are copied only when the model has details or a summary, and
        // otherwise keep their previous values; the assignment, visibility, location and
        // incident-info state after this block is refreshed every time.
        if (Model.DetailsAvailable || Model.SummaryAvailable)
        {
            CallSign = Model.CallSign;
            StatusCategoryCode = Model.StatusCategory.ToStatusCategoryCode();
            // Set before the label below, which reads it: call sign E12 with status AV gives E12,
            // then the separator resource, then AV, while a null or empty status gives just E12.
            StatusAbbreviation = Model.Status?.DisplayValue;
            StatusComment = Model.LastUnitComment;

            // Using the call sign and the status abbreviation for the Label is a workaround. The alternative would be
            // to add a nested Badges control within the MapLabelBadgeItemTemplate and another Orientation parameter to
            // support the side-by-side positioning.
            Label = string.IsNullOrEmpty(StatusAbbreviation)
                ? CallSign
                : $"{CallSign}{Properties.Resources.Cad_UnitBadgeTextSeparator}{StatusAbbreviation}";

            // Taken from the assigned-incidents view model, while HasAssignments comes straight
            // from the model's own assignment list.
            HasIncident = AssignedIncidents.CurrentIncident != null;
            HasAssignments = Model.AssignedIncidents.HasAssignments;

            // Uses the agency's Code1 and falls back to the raw AgencyKey when Agency or its Code1
            // is null.
            AgencyCode = Model.Agency?.Code1 ?? Model.AgencyKey;

            LastUpdatedTime = Model.WhenStatusDeclared;

            IsInUserAgencyOrUnknown = Model.Agency.IsInUserAgencyOrUnknown(_cadIdentityService);
        }

        // Set before the visibility update, which reads IsAssignedWithCurrent.
        IsAssignedWithCurrent = Model.IsAssignedWithCurrent;
        UpdateIsVisibleForCurrentUnitUnsafe();
        SetUnitLocation();
        OnShowIncidentInfoChanged();
    }

    private void OnShowIncidentInfoChanged()
    {
        // When in the context of an incident, rely on the showIncidentInfo setting for unit updates & primary unit
        _fields!.ShowIncidentFields = ShowIncidentInfo;
        RaisePropertyChanged(nameof(ShowIncidentInfo));
    }

    private void CurrentSessionOnSessionChanged(object? sender, EventArgs e)
    {
        // IsInMonitorArea requires a monitor instance, which requires an active session.
        _uiContext.DispatchService.InvokeAsync(UpdateIsVisibleForCurrentUnitUnsafe);
    }

    private void UpdateIsVisibleForCurrentUnitUnsafe()
    {
        // Reduces to: assigned with the current unit, or any area key lies in a monitored area;
        // e.g. unassigned with keys A and B where B is monitored gives true, and unassigned with
        // null AreaKeys gives false.
        IsVisibleForCurrentUnit = !IsAssignedWithCurrent &&
                                  (Model.AreaKeys?.Any(x => _currentSession.IsInMonitorAreas(x)) ?? false) ||
                                  IsAssignedWithCurrent;
    }

    private void SetUnitLocation()
    {
        Location = Model.Location;
        IconDefinition = Model.Icon.ToMapIconDefinition(44d);
    }

    private void PrimaryUnitChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AssignedIncidents.IsUnitPrimaryForCurrent))
        {
            RaisePropertyChanged(nameof(IsPrimary));
        }
    }

    public override void Destroy()
    {
        base.Destroy();

        // Every subscription made in the constructor and Initialize is removed here.
        _currentSession.SessionChanged -= CurrentSessionOnSessionChanged;

        Model.ContentsChanged -= UnitOnContentsChanged;
        Model.LocationUpdated -= UnitOnLocationUpdated;
        AssignedIncidents.RemovePropertyChangeEvent(nameof(AssignedIncidents.IsUnitPrimaryForCurrent), PrimaryUnitChanged);
        AssignedIncidents.Destroy();

        // Unselects the item, so a destroyed unit does not stay selected on the map.
        CloseDetails();

        _fields?.Destroy();
    }
}

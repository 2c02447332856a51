/*
 * Wraps a CAD unit model as a map graphic and a monitor item, copying its call sign, status,
 * agency, assignment and location into bindable properties. Initialize must run before anything
 * that reads Model: it hooks the model's ContentsChanged and LocationUpdated events, which re-run
 * SetUnitValues or SetUnitLocation on the UI dispatcher, and builds Fields after the first value
 * pass. InitialiseFilter then follows the model's people list, creating a person view model and
 * map graphic on the same layer for each addition and destroying it on removal. Selection and the
 * details tab drive each other through ShowDetails, CloseDetails and the OnDetails callbacks.
 * Destroy undoes each of these hookups.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Reactive.Linq;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Unit;
using DynamicData;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadUnitViewModel : MapGraphicItemViewModel<ICadUnit>, IUnitBadgeInfoFiltered, ICadMonitorItem
    {
        readonly ICadIdentityService _cadIdentityService;
        /// <summary>
        /// Person view models keyed by person Id; the layer it draws on is the unit graphic's own
        /// layer, set in Initialize.
        /// </summary>
        readonly MapGraphicsLayerViewModel<CadUnitPersonViewModel> _people;
        readonly IUiContext _uiContext;
        ActionCommand _showDetailsCommand;
        ActionCommand _closeDetailsCommand;
        string _callSign;
        StatusCategoryCode _statusCategoryCode;
        string _statusAbbreviation;
        bool _hasIncident;
        /// <summary>
        /// Assigned only in InitialiseFilter, so it stays null until then; Destroy therefore
        /// disposes it with a null check.
        /// </summary>
        IDisposable _peopleSubscription;
        bool _isAssignedWithCurrent;
        bool _hasAssignments;
        bool _isVisibleForCurrentUnit;
        string _agencyCode;
        bool _isInUserAgencyOrUnknown;

        /// <summary>
        /// Only stores dependencies; no model exists yet, so members that read Model work only
        /// after Initialize.
        /// </summary>
        public CadUnitViewModel(IUiContext uiContext, ICadIdentityService cadIdentityService, CadUnitAssignedIncidentsViewModel assignedIncidentsViewModel)
        {
            _uiContext = uiContext;
            _cadIdentityService = cadIdentityService;
            AssignedIncidents = assignedIncidentsViewModel;
            _people = new MapGraphicsLayerViewModel<CadUnitPersonViewModel>();
        }

        public override string Id => Model.UnitId;

        /// <summary>
        /// Assigned at the end of Initialize, after the first SetUnitValues pass.
        /// </summary>
        public CadUnitFieldsViewModel Fields { get; private set; }

        public CadUnitAssignedIncidentsViewModel AssignedIncidents { get; }

        public string CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        public StatusCategoryCode StatusCategoryCode
        {
            get => _statusCategoryCode;
            private set
            {
                // Also announces StatusAbbreviation, so bindings re-read it even when only the
                // category changed.
                SetProperty(ref _statusCategoryCode, value);
                RaisePropertyChanged(nameof(StatusAbbreviation));
            }
        }

        public bool HasIncident
        {
            get => _hasIncident;
            private set => SetProperty(ref _hasIncident, value);
        }

        public string StatusAbbreviation
        {
            get => _statusAbbreviation;
            private set => SetProperty(ref _statusAbbreviation, value);
        }

        /// <summary>
        /// Computed with no backing field; PrimaryUnitChanged raises its change notification.
        /// </summary>
        public bool IsPrimary => AssignedIncidents.IsUnitPrimaryForCurrent;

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

        public ObservableCollection<CadUnitPersonViewModel> People => _people;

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

        public CadMonitorSearchFilter Filter { get; private set; }

        /// <summary>
        /// Built on first read and reused afterwards.
        /// </summary>
        public ActionCommand ShowDetailsCommand => _showDetailsCommand ??= new ActionCommand(ShowDetails);

        public ActionCommand CloseDetailsCommand => _closeDetailsCommand ??= new ActionCommand(CloseDetails);

        public bool IsVisibleForCurrentUnit
        {
            get => _isVisibleForCurrentUnit;
            private set => SetProperty(ref _isVisibleForCurrentUnit, value);
        }

        public override void Initialize(IMapContext context, IMapGraphic graphic, ICadUnit model)
        {
            // Base setup comes first so Model and MapContext are available to the steps below.
            base.Initialize(context, graphic, model);

            AssignedIncidents.Initialize(model);
            // Lets IsPrimary re-notify whenever the assigned-incidents view model changes its
            // primary flag.
            AssignedIncidents.RegisterPropertyChangeEvent(nameof(CadUnitAssignedIncidentsViewModel.IsUnitPrimaryForCurrent), PrimaryUnitChanged);

            Model.ContentsChanged += UnitOnContentsChanged;
            Model.LocationUpdated += UnitOnLocationUpdated;

            // Person graphics share the unit graphic's layer.
            _people.Initialize(context, graphic.Layer);

            // This first pass runs on the calling thread; later passes arrive through the
            // dispatcher from the model events.
            SetUnitValues();

            Fields = new CadUnitFieldsViewModel(Model, _uiContext, true);
        }

        public void InitialiseFilter(CadMonitorSearchFilter filter = null)
        {
            Filter = filter;

            // Connect also reports the people already present, so OnPersonAdded runs for them too;
            // ObserveOn keeps both handlers on the UI scheduler.
            _peopleSubscription = Model.People.Connect()
                                       .ObserveOn(_uiContext.DispatchService.Scheduler)
                                       .OnItemAdded(OnPersonAdded)
                                       .OnItemRemoved(OnPersonRemoved)
                                       .Subscribe();
        }

        public void ShowDetails()
        {
            _uiContext.Messenger.Publish(OpenTabDetailMessage.OpenTab(this));
        }

        public void CloseDetails()
        {
            _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
        }

        public void OnDetailsOpened()
        {
            // Subscribes this view model to the model while its details tab is open;
            // OnDetailsClosed reverses it.
            Model.Subscribe(this);
            IsSelected = true;
        }

        public void OnDetailsClosed()
        {
            Model.Unsubscribe(this);
            IsSelected = false;
        }

        /// <summary>
        /// Map selection and the details tab stay paired: selecting opens the tab, deselecting
        /// closes it.
        /// </summary>
        protected override void OnIsSelectedChanged()
        {
            base.OnIsSelectedChanged();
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
            return Model.ContainsText(text);
        }

        protected override void OnVisibilityChanged()
        {
            base.OnVisibilityChanged();
            // Keeps every person graphic's visibility the same as the unit's.
            _people.ForEach(x => x.IsVisible = IsVisible);
        }

        void OnPersonAdded(ICadUnitPerson person)
        {
            // The Id check stops a person reported again from getting a second graphic and view
            // model.
            if (!_people.ContainsKey(person.Id))
            {
                // The graphic is added to the layer first so the factory can bind the new view
                // model to it.
                var graphic = _people.Layer.AddGraphic();
                var personViewModel = _uiContext.ParameterizedViewModelFactory
                                                .CreateViewModel<CadUnitPersonViewModel, IMapContext, IMapGraphic, ICadUnitPerson>(MapContext, graphic, person);

                _people.Add(personViewModel);
                // A new person starts with the unit's current visibility instead of waiting for
                // the next visibility change.
                personViewModel.IsVisible = IsVisible;
            }
        }

        void OnPersonRemoved(ICadUnitPerson person)
        {
            // Only an entry actually removed is destroyed; an unknown Id does nothing.
            if (_people.Remove(person.Id, out var personViewModel))
            {
                personViewModel?.Destroy();
            }
        }

        void UnitOnLocationUpdated(object sender, EventArgs e)
        {
            // Model events are marshalled to the UI dispatcher before touching bound properties;
            // the returned task is discarded.
            _ = _uiContext.DispatchService.InvokeAsync(SetUnitLocation);
        }

        void UnitOnContentsChanged(object sender, EventArgs e)
        {
            _ = _uiContext.DispatchService.InvokeAsync(SetUnitValues);
        }

        void SetUnitValues()
        {
            // Text fields refresh only when details or a summary is available; otherwise they keep
            // their last values while assignment, visibility and location below still update.
            if (Model.DetailsAvailable || Model.SummaryAvailable)
            {
                CallSign = Model.CallSign;
                StatusCategoryCode = Model.StatusCategory.ToStatusCategoryCode();
                StatusAbbreviation = Model.Status?.DisplayValue;
                // For example, call sign "E12" with abbreviation "AV" gives "E12-AV"; a null
                // abbreviation gives "E12-".
                Label = CallSign + "-" + StatusAbbreviation;

                HasIncident = AssignedIncidents.CurrentIncident != null;
                HasAssignments = Model.AssignedIncidents.HasAssignments();

                // Prefers the agency's Code1 and falls back to AgencyKey when the agency or its
                // Code1 is null.
                AgencyCode = Model.Agency?.Code1 ?? Model.AgencyKey;
                IsInUserAgencyOrUnknown = Model.Agency.IsInUserAgencyOrUnknown(_cadIdentityService);
            }

            IsAssignedWithCurrent = Model.IsAssignedWithCurrent;
            // Visible when assigned with the current incident or located in a monitored area.
            IsVisibleForCurrentUnit = IsAssignedWithCurrent || Model.IsInMonitoredAreas;

            // A contents change also refreshes location and icon.
            SetUnitLocation();
        }

        void SetUnitLocation()
        {
            Location = Model.Location;
            IconDefinition = Model.Icon.ToMapIconDefinition();
        }

        void PrimaryUnitChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raised under IsPrimary because that property only forwards the assigned-incidents
            // value.
            if (e.PropertyName == nameof(CadUnitAssignedIncidentsViewModel.IsUnitPrimaryForCurrent))
            {
                RaisePropertyChanged(nameof(IsPrimary));
            }
        }

        /// <summary>
        /// Events are unhooked and the people subscription disposed before people are cleared, so
        /// no dispatched update or added person arrives after teardown; CloseDetails publishes the
        /// close message for this unit's tab.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            Model.ContentsChanged -= UnitOnContentsChanged;
            Model.LocationUpdated -= UnitOnLocationUpdated;
            _peopleSubscription?.Dispose();
            AssignedIncidents.RemovePropertyChangeEvent(nameof(CadUnitAssignedIncidentsViewModel.IsUnitPrimaryForCurrent), PrimaryUnitChanged);
            AssignedIncidents.Destroy();
            CloseDetails();
            Fields.Destroy();
            _people.ClearAndDestroyItems();
        }
    }
}

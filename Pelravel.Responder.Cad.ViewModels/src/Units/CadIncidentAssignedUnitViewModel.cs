/*
 * Presents one unit assigned to an incident, copying its status, agency and primary flag into
 * bindable properties. Values from the live unit record (model.Unit) take precedence, and the
 * assignment's own values are the fallback. The constructor subscribes to the model's
 * ContentChanged and runs Initialize once. Each later change re-runs Initialize through the UI
 * dispatch service and then raises Updated. Destroy must be called to detach that subscription and
 * tear down Fields.
 */
using System;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.ViewModels.Extensions;

namespace Pelravel.Responder.Cad.ViewModels.Units
{
    public class CadIncidentAssignedUnitViewModel : ViewModelBase, IUpdatableFilteredUnit, IUnitBadgeInfoFiltered, IUnitBadgeInfo, IFilterable, IDestructible
    {
        private readonly ICadIncidentAssignedUnit _model;
        private readonly ICadIncident _incident;
        private readonly IUiContext _uiContext;
        private readonly ICadIdentityService _cadIdentityService;
        private CadMonitorSearchFilter _filter;

        private bool _detailsAvailable;
        private StatusCategoryCode _statusCategoryCode;
        private DateTimeOffset? _whenStatusDeclared;
        private bool _isPrimary;
        private string _statusAbbreviation;
        private string _agencyCode;
        private bool _isInUserAgencyOrUnknown;
        private bool _isIncidentCurrent;

        public event EventHandler Updated;

        /// <summary>
        /// Fields is created before Initialize runs because Initialize ends with Fields.Refresh(),
        /// which would fail on a null Fields.
        /// </summary>
        public CadIncidentAssignedUnitViewModel(ICadIncidentAssignedUnit model, ICadIncident incident, IUiContext context, ICadIdentityService cadIdentityService)
        {
            _model = model;
            _incident = incident;
            Unit = model.Unit;
            Fields = new CadUnitFieldsViewModel(model.Unit, context, false);
            _uiContext = context;
            _cadIdentityService = cadIdentityService;

            _model.ContentChanged += UnitChanged;
            Initialize();
        }

        public string DetailTitle => Resources.Cad_Unit;

        public bool IsPrimary
        {
            get => _isPrimary;
            set => SetProperty(ref _isPrimary, value);
        }
        
        public bool IsIncidentCurrent
        {
            get => _isIncidentCurrent;
            private set => SetProperty(ref _isIncidentCurrent, value);
        }

        public bool DetailsAvailable
        {
            get => _detailsAvailable;
            set => SetProperty(ref _detailsAvailable, value);
        }

        public string CallSign => _model.CallSign;
        
        public ICadUnit Unit { get; }

        public CadMonitorSearchFilter Filter
        {
            get => _filter;
            private set => SetProperty(ref _filter, value);
        }

        public DateTimeOffset? WhenStatusDeclared
        {
            get => _whenStatusDeclared;
            private set => SetProperty(ref _whenStatusDeclared, value);
        }

        public StatusCategoryCode StatusCategoryCode
        {
            get => _statusCategoryCode;
            private set
            {
                SetProperty(ref _statusCategoryCode, value);
                // StatusAbbreviation is announced on every set, even when SetProperty finds the
                // category unchanged.
                RaisePropertyChanged(nameof(StatusAbbreviation));
            }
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

        public CadUnitFieldsViewModel Fields { get; }

        public string StatusAbbreviation
        {
            get => _statusAbbreviation;
            set => SetProperty(ref _statusAbbreviation, value);
        }

        private void UnitChanged(object sender, EventArgs e)
        {
            // Initialize and Updated run together on the dispatcher, so Updated listeners always
            // see the freshly copied values.
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                Initialize();
                Updated?.Invoke(this, EventArgs.Empty);
            });
        }

        private void Initialize()
        {
            // Takes the category from the live unit, or from the assignment if that is null, and
            // maps its Code1 to the enum. Any null along the chain yields
            // default(StatusCategoryCode) rather than an exception.
            StatusCategoryCode = (StatusCategoryCode?)(_model.Unit?.StatusCategory ?? _model.StatusCategory)?.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ?? default(StatusCategoryCode);
            StatusAbbreviation = _model.Unit?.Status?.Code1 ?? _model.Status?.Code1;
            DetailsAvailable = _model.Unit?.DetailsAvailable ?? false;
            WhenStatusDeclared = _model.Unit?.WhenStatusDeclared ?? _model.WhenStatusDeclared;
            IsPrimary = _model.IsPrimary;
            // True only when the unit's current assigned incident has this incident's id, so a
            // unit now working elsewhere reads false.
            IsIncidentCurrent = _model.Unit?.AssignedIncidents.AssignedIncident?.IncidentId == _incident.IncidentId;
            if (_model.Agency is not null)
            {
                // The agency code falls back from Code1 to AgencyAlias to AgencyKey, taking the
                // first non-null.
                AgencyCode = _model.Agency?.Code1 ?? _model.AgencyAlias ?? _model.AgencyKey;
                IsInUserAgencyOrUnknown = _model.Agency.IsInUserAgencyOrUnknown(_cadIdentityService);
            }
            else
            {
                // With no agency the code is cleared and the unit counts as in the user's agency
                // or unknown, so it is not marked as foreign.
                AgencyCode = null;
                IsInUserAgencyOrUnknown = true;
            }
            
            Fields.Refresh();
        }

        /// <summary>
        /// Passing null, or nothing, clears the filter.
        /// </summary>
        public void InitialiseFilter(CadMonitorSearchFilter filter = null)
        {
            Filter = filter;
        }

        public void Destroy()
        {
            // Unsubscribing stops the model from calling UnitChanged, and so re-running
            // Initialize, on a destroyed instance.
            _model.ContentChanged -= UnitChanged;
            Fields.Destroy();
        }

        public bool ContainsText(string textFilter)
        {
            // Text filtering matches only the call sign and the status abbreviation.
            return FilterUtil.ContainsAnyFilterText(textFilter,
                CallSign,
                StatusAbbreviation);
        }
    }
}

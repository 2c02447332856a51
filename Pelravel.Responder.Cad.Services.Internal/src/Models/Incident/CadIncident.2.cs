/*
 * Holds the client-side state of one CAD incident, keyed by its incident id, and fills it from
 * gateway data. PopulateFromDto uses the full dispatch details when present and otherwise the
 * summary, while Depopulate clears most of that state again. Child objects for units, people,
 * vehicles, comments, previous incidents, dispositions, hazards, priority and pending transactions
 * each hold a reference back to this incident and are fed through the same update context. Getters
 * read fields under the shared Lock, and edit and load methods change state and then fire content
 * changes. The relationship to the current unit comes from the assigned and stacked flags and
 * feeds the edit, comment and self-assign permission checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Hazards;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident
{
    public class CadIncident : CadSummarisedEntityBase<string, AnnotatedIncident>, ICadIncidentInternal
    {
        private readonly CadIncidentAssignedUnits _assignedUnits;
        private readonly CadIncidentInvolvedPeople _involvedPeople;
        private readonly CadIncidentInvolvedVehicles _involvedVehicles;
        private readonly CadIncidentComments _dispatchComments;
        private readonly CadIncidentPreviousIncidents _previousIncidents;
        private readonly CadIncidentDispositions _dispositions;
        private readonly CadPremiseHazards _premiseHazard;
        private readonly IPendingIncidentTransactionsInternal _transactions;
        private readonly ICadCurrentSession _currentSession;

        /// <summary>
        /// Cached flags taken from the assigned units after each populate. Their setters also
        /// refresh the units, and Relationship checks them before anything else.
        /// </summary>
        private bool _isAssignedToCurrent;
        private bool _isStackedForCurrent;
        private string? _incidentNumber;
        private string? _reportNumber;
        private readonly CadIncidentPriority _priority;
        private DateTimeOffset? _whenStatusDeclared;
        private CadIncidentNature? _nature;
        private CadIncidentLocation? _location;
        private IIconDefinition? _icon;
        private Code? _agency;
        private Code? _status;
        private Code? _beat;
        private Code? _area;
        /// <summary>
        /// Set only from full details. The summary path and Depopulate reset it to null, so
        /// CurrentIrf finds nothing for a summary-only incident.
        /// </summary>
        private string? _currentIrfKey;
        private DateTimeOffset? _created;
        private CadIncidentKey? _incidentDispatchKey;

        /// <summary>
        /// When true, Depopulate keeps the number, creation time, nature, location, beat, area and
        /// dispositions, so a previous-incident entry still has something to show.
        /// </summary>
        private bool _isPreviousIncident;
        private bool _isInMonitoredAreas;


        /// <summary>
        /// Every child collection is built with a back reference to this incident. _priority is
        /// readonly and is reset, never replaced, so callers can keep the object that Priority
        /// returns.
        /// </summary>
        public CadIncident(string key, ICadContextInternal context, ICadCurrentSession currentSession) : base(key,
            context)
        {
            _currentSession = currentSession;
            _assignedUnits = new CadIncidentAssignedUnits(context, this);
            _involvedPeople = new CadIncidentInvolvedPeople(this, context);
            _involvedVehicles = new CadIncidentInvolvedVehicles(this, context);
            _premiseHazard = new CadPremiseHazards(this);
            _dispatchComments = new CadIncidentComments(this, context);
            _transactions = new PendingIncidentTransactionsInternal(context, this);
            _previousIncidents = new CadIncidentPreviousIncidents(this, context);
            _dispositions = new CadIncidentDispositions(context, this);
            _priority = new CadIncidentPriority(this, context);

            // Subscribed here and again on each populate. Depopulate detaches it, so an emptied
            // incident stops reacting to session changes until new data arrives.
            _currentSession.SessionChanged += OnSessionChanged;
        }

        /// <summary>
        /// Recomputes monitored-area membership for the new session. A missing location or
        /// jurisdiction gives false instead of a lookup.
        /// </summary>
        private void OnSessionChanged(object sender, EventArgs e)
        {
            IsInMonitoredAreas = Location?.Jurisdiction != null &&
                                 _currentSession.IsInMonitorAreas(Location.Jurisdiction.AreaKey);
        }

        public string IncidentId => Key;

        public override object SubscriptionKey => Key;

        /// <summary>
        /// An incident counts as active exactly while the base entity holds some data.
        /// </summary>
        public bool IsActive => !IsEmpty;

        /// <summary>
        /// True when the base reports a subscription or when this incident is the current unit's
        /// assigned one, whatever the subscription state.
        /// </summary>
        public bool IsSubscribedOrCurrent =>
            SubscriptionState == SubscriptionState.Subscribed || Relationship == CadIncidentRelationship.Current;

        public string? IncidentNumber
        {
            get
            {
                lock (Lock)
                {
                    return _incidentNumber;
                }
            }
        }

        public string? ReportNumber
        {
            get
            {
                lock (Lock)
                {
                    return _reportNumber;
                }
            }
        }

        public DateTimeOffset? Created
        {
            get
            {
                lock (Lock)
                {
                    return _created;
                }
            }
        }

        public ICadIncidentPriority Priority
        {
            get
            {
                lock (Lock)
                {
                    return _priority;
                }
            }
        }

        public Code? Status
        {
            get
            {
                lock (Lock)
                {
                    return _status;
                }
            }
        }

        public DateTimeOffset? WhenStatusDeclared
        {
            get
            {
                lock (Lock)
                {
                    return _whenStatusDeclared;
                }
            }
        }

        public ICadPremiseHazards Hazards
        {
            get
            {
                lock (Lock)
                {
                    return _premiseHazard;
                }
            }
        }

        public bool IsAssignedToCurrent
        {
            get
            {
                lock (Lock)
                {
                    return _isAssignedToCurrent;
                }
            }
            set
            {
                // The early return means setting the same value records no change and leaves the
                // units alone. A real change also refreshes the assigned units, which depend on
                // this flag.
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isAssignedToCurrent == value) return;
                    _isAssignedToCurrent = value;
                    updateContext.RecordChange();
                    RefreshUnits(updateContext);
                });
            }
        }

        public bool IsStackedForCurrent
        {
            get
            {
                lock (Lock)
                {
                    return _isStackedForCurrent;
                }
            }
            set
            {
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isStackedForCurrent == value) return;
                    _isStackedForCurrent = value;
                    updateContext.RecordChange();
                    RefreshUnits(updateContext);
                });
            }
        }

        public bool IsInMonitoredAreas
        {
            get
            {
                lock (Lock)
                {
                    return _isInMonitoredAreas;
                }
            }
            // Private because only OnSessionChanged sets it through the property. Populating
            // writes the field directly inside the running update.
            private set
            {
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isInMonitoredAreas == value) return;
                    _isInMonitoredAreas = value;
                    updateContext.RecordChange();
                });
            }
        }

        /// <summary>
        /// Covers only Current and Stacked. An incident that merely has other units assigned is not
        /// counted as mine.
        /// </summary>
        public bool IsMyIncident =>
            Relationship == CadIncidentRelationship.Current || Relationship == CadIncidentRelationship.Stacked;

        public bool IsPreviousIncident
        {
            get
            {
                lock (Lock)
                {
                    return _isPreviousIncident;
                }
            }
            set
            {
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isPreviousIncident == value) return;
                    _isPreviousIncident = value;
                    updateContext.RecordChange();
                });
            }
        }

        /// <summary>
        /// Precedence is Current, then Stacked, then Assigned, then NotAssigned. For example, an
        /// incident both assigned and stacked for the current unit reports Current, and one with
        /// only other units assigned reports Assigned.
        /// </summary>
        public CadIncidentRelationship Relationship
        {
            get
            {
                lock (Lock)
                {
                    return IsAssignedToCurrent
                        ? CadIncidentRelationship.Current
                        : IsStackedForCurrent
                            ? CadIncidentRelationship.Stacked
                            : _assignedUnits?.HasAssignedUnits == true
                                ? CadIncidentRelationship.Assigned
                                : CadIncidentRelationship.NotAssigned;
                }
            }
        }

        public ICadIncidentKey? IncidentDispatchKey
        {
            get
            {
                lock (Lock)
                {
                    return _incidentDispatchKey;
                }
            }
        }

        public ICadIncidentNature? Nature
        {
            get
            {
                lock (Lock)
                {
                    return _nature;
                }
            }
        }

        public ICadIncidentLocation? Location
        {
            get
            {
                lock (Lock)
                {
                    return _location;
                }
            }
        }

        /// <summary>
        /// Falls back to the shared default icon while no incident icon has been received, or after
        /// Depopulate has cleared it.
        /// </summary>
        public IIconDefinition Icon
        {
            get
            {
                lock (Lock)
                {
                    return _icon ?? CadIncidentExtensions.DefaultIcon;
                }
            }
        }

        public Code? Beat
        {
            get
            {
                lock (Lock)
                {
                    return _beat;
                }
            }
        }

        public Code? Area
        {
            get
            {
                lock (Lock)
                {
                    return _area;
                }
            }
        }

        public Code? Agency
        {
            get
            {
                lock (Lock)
                {
                    return _agency;
                }
            }
        }

        /// <summary>
        /// The agency comes from the area code, not from _agency. With no area the left side is
        /// null, so it matches only when the unit agency key is also null.
        /// </summary>
        public bool IsInMyAgency => Area?.GetAgencyKey() == Context.CadIdentityService.GetUnitAgencyKey();

        /// <summary>
        /// Searched on every read among all provisioned IRFs by external id. It gives null when
        /// provisioning is not loaded or no IRF matches.
        /// </summary>
        public IRFV2? CurrentIrf
        {
            get
            {
                lock (Lock)
                {
                    return Context.ProvisioningService.Provisioning?.AllIRFs.FirstOrDefault(x =>
                        x.ExternalId == _currentIrfKey);
                }
            }
        }

        public ICadIncidentAssignedUnits AssignedUnits
        {
            get
            {
                lock (Lock)
                {
                    return _assignedUnits;
                }
            }
        }


        public ICadIncidentComments Comments
        {
            get
            {
                lock (Lock)
                {
                    return _dispatchComments;
                }
            }
        }

        /// <summary>
        /// Exposes the concrete comments type to internal callers. It is the same instance that
        /// Comments returns.
        /// </summary>
        public CadIncidentComments CommentsInternal
        {
            get
            {
                lock (Lock)
                {
                    return _dispatchComments;
                }
            }
        }

        public ICadIncidentPreviousIncidents PreviousIncidents
        {
            get
            {
                lock (Lock)
                {
                    return _previousIncidents;
                }
            }
        }

        public ICadIncidentDispositions Dispositions
        {
            get
            {
                lock (Lock)
                {
                    return _dispositions;
                }
            }
        }

        public ICadIncidentInvolvedPeople InvolvedPeople => _involvedPeople;

        public ICadIncidentInvolvedVehicles InvolvedVehicles => _involvedVehicles;

        /// <summary>
        /// All three permission checks ask the feature service with the same two inputs: whether
        /// the incident's area agency matches the unit's, and whether it is Current or Stacked.
        /// </summary>
        public bool CanEdit => Context.FeatureService.IsCadOperationAvailable(CadIncidentOperation.Edit,
            IsInMyAgency,
            IsMyIncident);

        public bool CanComment => Context.FeatureService.IsCadOperationAvailable(CadIncidentOperation.Comment,
            IsInMyAgency,
            IsMyIncident);

        public bool CanSelfAssign => Context.FeatureService.IsCadOperationAvailable(CadIncidentOperation.SelfAssign,
            IsInMyAgency,
            IsMyIncident);


        /// <summary>
        /// A snapshot taken under the lock. With no nature loaded, both keys are null and only the
        /// priority is sent.
        /// </summary>
        public IncidentTypeUpdate ToIncidentEditDto()
        {
            lock (Lock)
            {
                return new IncidentTypeUpdate
                {
                    Priority = _priority.Value,
                    NatureKey = _nature?.Nature?.Id,
                    ModifyingCircumstanceKey = _nature?.ModifyingCircumstance?.Id
                };
            }
        }

        public IPendingIncidentTransactions Transactions => _transactions;

        /// <summary>
        /// Takes the caller's update context instead of opening one. _location must already exist,
        /// so this only works after a populate that included a location.
        /// </summary>
        public void UpdateFromAddressEditDto(Address dto, ICadUpdateContext updateContext)
        {
            _location!.UpdateFromAddressDto(dto, updateContext);
            FireContentsChanged(updateContext);
        }


        public void AddOrUpdateVehicle(InvolvedVehicle vehicle, ICadUpdateContext context,
            bool isLocalModified = true)
        {
            _involvedVehicles.UpdateFromEdit(vehicle, context, isLocalModified);
            FireContentsChanged(context);
        }

        public bool RemoveVehicle(ICadIncidentInvolvedVehicle vehicle, ICadUpdateContext updateContext)
        {
            return RemoveVehicle(vehicle.Key, updateContext);
        }

        /// <summary>
        /// Content changes fire only when the vehicle collection reports that something was
        /// actually removed. An unknown key returns false and stays silent.
        /// </summary>
        public bool RemoveVehicle(string key, ICadUpdateContext updateContext)
        {
            var isRemoved = _involvedVehicles.Remove(key, updateContext);
            if (isRemoved)
                FireContentsChanged(updateContext);
            return isRemoved;
        }


        public void AddOrUpdatePerson(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true)
        {
            _involvedPeople.UpdateFromEdit(subject, updateContext, isLocalModified);
            FireContentsChanged(updateContext);
        }

        public bool RemovePerson(ICadIncidentInvolvedPerson person, ICadUpdateContext updateContext)
        {
            return RemovePerson(person.Key, updateContext);
        }

        public bool RemovePerson(string key, ICadUpdateContext updateContext)
        {
            var isRemoved = _involvedPeople.Remove(key, updateContext);
            if (isRemoved)
                FireContentsChanged(updateContext);

            return isRemoved;
        }

        /// <summary>
        /// Removing before adding keeps exactly one handler attached, whether it is still there
        /// from the constructor or was detached by Depopulate. Details win over the summary, and a
        /// dto with neither changes nothing.
        /// </summary>
        protected override void PopulateFromDto(AnnotatedIncident? annotatedDetailsDto, ICadUpdateContext updateContext)
        {
            _currentSession.SessionChanged -= OnSessionChanged;
            _currentSession.SessionChanged += OnSessionChanged;
            if (annotatedDetailsDto!.Dto!.IncidentDetail != null)
                PopulateFromDetails(annotatedDetailsDto.Dto!.IncidentDetail, annotatedDetailsDto.Dto!.IncidentIcon,
                    updateContext);
            else if (annotatedDetailsDto.Dto!.IncidentSummary != null)
                PopulateFromSummary(annotatedDetailsDto.Dto!.IncidentSummary, annotatedDetailsDto.Dto!.IncidentIcon,
                    updateContext);
        }

        private void PopulateFromSummary(IncidentSummary summaryDto, IncidentIcon? incidentIcon,
            ICadUpdateContext updateContext)
        {
            // Only the first report number's alias is kept. A null or empty list gives null.
            _incidentNumber = summaryDto.IncidentHandle.Alias;
            _incidentDispatchKey = new CadIncidentKey(Key, summaryDto.IncidentHandle.DispatchKey);
            _reportNumber = summaryDto.ReportNumbers?.FirstOrDefault()?.Alias;
            _created = summaryDto.WhenCreated;
            _status = CodedValueSource.GetIncidentStatus(summaryDto.StatusKey);
            // A summary carries no IRF key, so any key from earlier details is dropped.
            _currentIrfKey = null;

            _whenStatusDeclared = summaryDto.WhenStatusDeclared;

            UpdateNature(summaryDto.Nature, updateContext);
            UpdateLocation(summaryDto.Location, updateContext);
            // UpdateLocation always leaves _location set, so the jurisdiction lookups that follow
            // can dereference it.
            _beat = CodedValueSource.GetIncidentBeat(_location!.Jurisdiction.BeatKey);
            _area = CodedValueSource.GetIncidentArea(_location!.Jurisdiction.AreaKey);
            // The agency is looked up in the trusted agencies table. If that table is unavailable
            // or has no such id, the result is null.
            _agency = CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeById(summaryDto.AgencyKey);
            // The field is written directly, so no separate change is recorded for it within this
            // populate.
            _isInMonitoredAreas = _currentSession.IsInMonitorAreas(_location.Jurisdiction.AreaKey);

            // Priority is resolved together with the agency key of the area just looked up, so
            // area must be set before this call.
            _priority.UpdatePriority(updateContext, _area?.GetAgencyKey(), summaryDto.Priority);

            // The summary carries no people, vehicles, dispositions, comments, hazard details or
            // previous incidents, so whatever earlier details left behind is cleared.
            _involvedPeople.Clear(updateContext);
            _involvedVehicles.Clear(updateContext);
            _transactions.NotifyGenerateReportNumberUpdateReceived(updateContext);

            UpdateIconUnsafe(incidentIcon);
            _dispositions.Clear(updateContext);

            _dispatchComments.Clear(updateContext);
            _premiseHazard.RemoveDetails(updateContext);

            _assignedUnits.UpdateFromSummary(summaryDto, updateContext);
            // Both flags are derived from the units just updated, so they have to come after
            // UpdateFromSummary.
            _isAssignedToCurrent = _assignedUnits.IsAssignedToCurrentUnit();
            _isStackedForCurrent = _assignedUnits.IsStackedToCurrentUnit();
            _previousIncidents.Clear(updateContext);
        }

        /// <summary>
        /// Unlike the summary path, this leaves comments, premise hazards and previous incidents
        /// alone. Those arrive separately through the Load methods.
        /// </summary>
        private void PopulateFromDetails(SingleDispatchIncident detailsDto, IncidentIcon? incidentIcon,
            ICadUpdateContext updateContext)
        {
            var dto = detailsDto.Dispatch;
            _incidentNumber = detailsDto.Alias;
            _incidentDispatchKey = new CadIncidentKey(Key, dto.Key);
            _reportNumber = dto.ReportNumbers?.FirstOrDefault()?.Alias;
            _created = detailsDto.WhenCreated;
            _status = CodedValueSource.GetIncidentStatus(dto.StatusKey);
            _currentIrfKey = dto.CurrentIRFKey;
            _whenStatusDeclared = dto.WhenStatusDeclared;

            UpdateNature(dto.Nature, updateContext);
            UpdateLocation(dto.Location, updateContext);
            _beat = CodedValueSource.GetIncidentBeat(_location!.Jurisdiction.BeatKey);
            _area = CodedValueSource.GetIncidentArea(_location!.Jurisdiction.AreaKey);
            _agency = CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeById(detailsDto.Dispatch.AgencyKey);
            _isInMonitoredAreas = _currentSession.IsInMonitorAreas(_location.Jurisdiction.AreaKey);
            _priority.UpdatePriority(updateContext, _area?.GetAgencyKey(), dto.Priority);
            _involvedPeople.UpdateFromDtos(detailsDto.Subjects, updateContext);
            _involvedVehicles.UpdateFromDtos(detailsDto.Vehicles, updateContext);
            // Details notify pending transactions of an incident update, while the summary path
            // sends the report-number notification instead.
            _transactions.NotifyIncidentUpdateReceived(updateContext);
            _dispositions.UpdateFromDto(detailsDto.Dispatch.Dispositions, updateContext);
            UpdateIconUnsafe(incidentIcon);
            _assignedUnits.UpdateFromDetails(detailsDto.Dispatch, updateContext);
            _isAssignedToCurrent = _assignedUnits.IsAssignedToCurrentUnit();
            _isStackedForCurrent = _assignedUnits.IsStackedToCurrentUnit();
        }
        

        /// <summary>
        /// Opens its own update through Update, unlike the edit methods that receive the caller's
        /// context.
        /// </summary>
        public void UpdateFromPreviousIncident(PreviousIncident dto)
        {
            Update(context => UpdateFromPreviousIncident(dto, context));
        }

        private void UpdateFromPreviousIncident(PreviousIncident dto, ICadUpdateContext updateContext)
        {
            // Marks the entry before filling it, so a later Depopulate keeps the fields set below.
            _isPreviousIncident = true;

            UpdateNature(dto.Nature, updateContext);
            UpdateLocation(dto.Location, updateContext);
            _dispositions.UpdateFromDto(dto.Dispositions, updateContext);
            _beat = CodedValueSource.GetIncidentBeat(_location!.Jurisdiction.BeatKey);
            _area = CodedValueSource.GetIncidentArea(_location!.Jurisdiction.AreaKey);
            _incidentNumber = dto.IncidentHandle.Alias;
            _created = dto.WhenCreated;
        }

        /// <summary>
        /// Goes through the property setter, so a change is recorded only if the flag was set. The
        /// fields kept for the previous incident stay in place.
        /// </summary>
        public void RemoveAsPreviousIncident()
        {
            IsPreviousIncident = false;
        }

        /// <summary>
        /// A null icon keeps the icon already held, so an update without icon data does not reset
        /// it to the default.
        /// </summary>
        private void UpdateIconUnsafe(IncidentIcon? incidentIcon)
        {
            if (incidentIcon != null)
                _icon = IconDefinition.FromIncidentIcon(incidentIcon);
        }

        public void UpdateFromIncidentEditDto(IncidentTypeUpdate editDto, ICadUpdateContext updateContext)
        {
            // This priority overload takes no agency key, unlike the populate paths.
            _priority.UpdatePriority(updateContext, editDto.Priority);

            // Created on demand so an edit works even before any nature has been received. Both
            // parts are then replaced from coded-value lookups by key.
            _nature ??= new CadIncidentNature(this, Context);
            _nature.UpdateNature(CodedValueSource.GetIncidentNature(editDto.NatureKey));
            _nature.UpdateModifyingCircumstance(
                CodedValueSource.GetIncidentNatureModifyingCircumstance(editDto.ModifyingCircumstanceKey));

            FireContentsChanged(updateContext);
        }

        /// <summary>
        /// Both presence checks tolerate a null dto or inner dto and then report false.
        /// </summary>
        protected override bool SummaryPresentUnsafe(AnnotatedIncident dto) => dto?.Dto?.IncidentSummary != null;

        protected override bool DetailsPresentUnsafe(AnnotatedIncident dto) => dto?.Dto?.IncidentDetail != null;

        /// <summary>
        /// Clears that part on the passed dto in place and does nothing if its inner dto is null.
        /// </summary>
        protected override void RemoveSummaryFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
                dto.Dto.IncidentSummary = null;
        }

        protected override void RemoveDetailsFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
                dto.Dto.IncidentDetail = null;
        }

        /// <summary>
        /// Detaches the session handler first. Display fields survive only for previous incidents,
        /// while status, IRF key, timing, icon and every child collection are always reset.
        /// </summary>
        protected override void Depopulate(ICadUpdateContext updateContext)
        {
            _currentSession.SessionChanged -= OnSessionChanged;
            if (!_isPreviousIncident)
            {
                _incidentNumber = null;
                _created = null;
                _nature = null;
                _location = null;
                _beat = null;
                _area = null;
                _dispositions.Clear(updateContext);
            }

            _priority.Reset(updateContext);
            _status = null;
            _currentIrfKey = null;
            _whenStatusDeclared = null;
            _icon = null;

            _involvedPeople.Clear(updateContext);
            _involvedVehicles.Clear(updateContext);
            _transactions.Reset(updateContext);
            _dispatchComments.Clear(updateContext);
            _premiseHazard.RemoveDetails(updateContext);

            _assignedUnits.Depopulate(updateContext);
            _previousIncidents.Depopulate(updateContext);
        }

        /// <summary>
        /// Reads the cached flags directly instead of the locking properties.
        /// </summary>
        protected override bool BelongsToCurrentUnitUnsafe()
        {
            return _isAssignedToCurrent || _isStackedForCurrent;
        }

        public void LoadPremiseHazardsFromDto(SavedPremiseHazards savedPremiseHazards)
        {
            Update(context => LoadPremiseHazardsFromDto(savedPremiseHazards, context));
        }

        /// <summary>
        /// Each public loader wraps its private counterpart in Update, so the child collection gets
        /// a fresh update context.
        /// </summary>
        public void LoadCommentsFromDto(string etag, ICollection<IncidentComment> comments)
        {
            Update(context => LoadCommentsFromDto(etag, comments, context));
        }

        public void LoadPreviousIncidentsFromDto(SavedPreviousIncidents savedPreviousIncidents)
        {
            Update(context => LoadPreviousIncidentsFromDto(savedPreviousIncidents, context));
        }
        
        private void LoadPremiseHazardsFromDto(SavedPremiseHazards savedPremiseHazards, ICadUpdateContext updateContext)
        {
            _premiseHazard.UpdateFromDto(savedPremiseHazards, updateContext);
        }
        
        private void LoadPreviousIncidentsFromDto(SavedPreviousIncidents savedPreviousIncidents, ICadUpdateContext updateContext)
        {
            _previousIncidents.UpdateFromDtos(savedPreviousIncidents.Etag, savedPreviousIncidents.PreviousIncidents, updateContext);
        }

        private void LoadCommentsFromDto(string etag, ICollection<IncidentComment> comments,
            ICadUpdateContext updateContext)
        {
            // Comments are stored first and pending transactions are told afterwards, so they see
            // the new comment set.
            _dispatchComments.UpdateFromDtos(etag, comments, updateContext);
            _transactions.NotifyCommentUpdateReceived(updateContext);
        }

        private void UpdateNature(Nature dispatchNature, ICadUpdateContext updateContext)
        {
            _nature ??= new CadIncidentNature(this, Context);
            _nature.UpdateFromDto(dispatchNature, updateContext);
        }

        /// <summary>
        /// The first location creates the object, and later ones update it in place so any holder
        /// of Location keeps a live reference.
        /// </summary>
        private void UpdateLocation(Location location, ICadUpdateContext updateContext)
        {
            if (_location == null)
            {
                _location = new CadIncidentLocation(this, location, updateContext);
            }
            else
            {
                _location.UpdateFromDto(location, updateContext);
            }
        }

        private void RefreshUnits(ICadUpdateContext updateContext)
        {
            _assignedUnits.RefreshAssigned(updateContext);
        }

        /// <summary>
        /// An empty report number counts the same as none.
        /// </summary>
        public bool HasReportNumber()
        {
            lock (Lock)
                return !string.IsNullOrEmpty(_reportNumber);
        }

        /// <summary>
        /// A match on any scalar field, or in the location, nature or assigned units, is enough.
        /// Missing parts simply do not match.
        /// </summary>
        public bool ContainsText(string textFilter)
        {
            lock (Lock)
            {
                return FilterUtil.ContainsAnyFilterText(textFilter,
                           _incidentNumber,
                           _reportNumber,
                           _priority.Value,
                           _status?.DisplayString(),
                           _beat?.DisplayString(),
                           _area?.DisplayString()) ||
                       (_location?.ContainsText(textFilter) ?? false) ||
                       (_nature?.ContainsText(textFilter) ?? false) ||
                       (_assignedUnits?.ContainsText(textFilter) ?? false);
            }
        }
    }
}

/*
 * Keeps one incident's state in step with dispatch data and exposes it under the shared `Lock`.
 * The base class feeds `AnnotatedIncident` snapshots into `PopulateFromDto`, which takes the
 * detail record when present and otherwise the summary. It then pushes each part into child models
 * (units, people, vehicles, comments, hazards, dispositions, report numbers) that are built once
 * in the constructor and updated in place. `Depopulate` clears the same state. The
 * `_isPreviousIncident` flag, set by `UpdateFromPreviousIncident`, keeps closure, nature and some
 * fields across later updates. Every change runs inside an `ICadUpdateContext`, which queues
 * `ModelChanged` and `IncidentAssociationChanged` until the update has finished.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using ICadIncidentAssignedUnits = Pelravel.Responder.App.Services.Cad.Models.Incident.ICadIncidentAssignedUnits;
using ICadIncidentPermissions = Pelravel.Responder.App.Services.Cad.Models.Incident.ICadIncidentPermissions;
using Code = Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable.Code;
using IncidentSummary = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.IncidentSummary;
using SingleDispatchIncident = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.SingleDispatchIncident;
using DispatchableIncident = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.DispatchableIncident;
using PreviousIncident = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.PreviousIncident;
using Address = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Address;
using InvolvedVehicle = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.InvolvedVehicle;
using Subject = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject;
using Nature = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Nature;
using Location = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Location;
using IncidentComment = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.IncidentComment;
using IncidentIcon = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.IncidentIcon;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
    /// <summary>
    /// Keyed by the incident key string and fed `AnnotatedIncident` snapshots through the base
    /// class, which decides when to call the populate, strip and depopulate overrides below.
    /// </summary>
    public class CadIncident : CadSummarisedEntityBase<string, AnnotatedIncident>, ICadIncidentInternal
    {
        private readonly ILogger<CadIncident> _logger;
        private readonly ICadMasterEntityConverter _masterEntityConverter;
        /// <summary>
        /// The child models up to `_incidentInfo` are readonly and created once, so references
        /// handed out by the getters stay valid across every populate and depopulate; they are
        /// cleared or refreshed, never replaced.
        /// </summary>
        private readonly CadIncidentAssignedUnits _assignedUnits;
        private readonly CadIncidentInvolvedPeople _involvedPeople;
        private readonly CadIncidentInvolvedVehicles _involvedVehicles;
        private readonly CadIncidentComments _dispatchComments;
        private readonly CadIncidentPreviousIncidents _previousIncidents;
        private readonly CadIncidentDispositions _dispositions;
        private readonly CadIncidentUnits _units;
        private readonly CadPremiseHazards _premiseHazard;
        private readonly IPendingIncidentTransactionsInternal _transactions;
        private readonly ICadIncidentPermissions _permissions;
        private readonly CadIncidentReportNumbers _reportNumbers;
        private readonly ICadIncidentInfo _incidentInfo;
        /// <summary>
        /// Starts as `NotCurrent` and changes only through the `Relationship` setter, which also
        /// pushes the current-incident flag into `_assignedUnits`.
        /// </summary>
        private CadIncidentRelationship _relationship;
        /// <summary>
        /// Null until the first populate or previous-incident update; `IncidentDispatchKey` and
        /// `IncidentNumber` dereference it, so those getters need the incident to have been
        /// populated at least once.
        /// </summary>
        private IncidentAssociation _incidentAssociation;
        private readonly CadIncidentPriority _priority;
        private DateTimeOffset? _whenStatusDeclared;
        private CadIncidentNature _nature;
        private CadIncidentLocation _location;
        private IIconDefinition _icon;
        /// <summary>
        /// These `Lazy&lt;Code&gt;` fields defer the code-table lookup until first read. Each
        /// populate assigns a new `Lazy`, so a lookup bound to an older key is discarded rather
        /// than reused.
        /// </summary>
        private Lazy<Code> _agency;
        private Lazy<Code> _status;
        private string _statusCategory;
        /// <summary>
        /// Only the detail record carries an IRF key; a summary populate and `Depopulate` set it to
        /// null.
        /// </summary>
        private string _currentIrfKey;
        private DateTimeOffset? _created;
        /// <summary>
        /// Once set, later populates keep `_isClosed` true and leave the nature untouched, and
        /// `Depopulate` keeps created time, nature, location and dispositions.
        /// </summary>
        private bool _isPreviousIncident;
        private bool _isClosed;
        private DateTimeOffset? _whenFirstUnitArrived;
        private DateTimeOffset? _whenFirstUnitEnrouted;
        private DateTimeOffset? _whenFirstUnitDispatched;
        private DateTimeOffset? _whenFirstUnitAssigned;
        private DateTimeOffset? _whenUpdated;

        /// <summary>
        /// Taken from the annotation on each populate, defaulting to false when the annotation does
        /// not say.
        /// </summary>
        private bool _isMyRecent;
        private Lazy<Code> _source;

        public event EventHandler ModelChanged;
        public event EventHandler IncidentAssociationChanged;

        public CadIncident(
            ILogger<CadIncident> logger,
            string key,
            ICadContextInternal context) : base(key, context)
        {
            _logger = logger;
            // The converter is given this instance, so `GetEntityData` and `GetMasterEntity`
            // always reflect this incident's live state.
            _masterEntityConverter = context.MasterEntityConverterFactory.GetConverter(this);

            _assignedUnits = new CadIncidentAssignedUnits(context, this);
            _involvedPeople = new CadIncidentInvolvedPeople(this, context);
            _involvedVehicles = new CadIncidentInvolvedVehicles(this, context);
            _premiseHazard = new CadPremiseHazards(this, context);
            _dispatchComments = new CadIncidentComments(this, context);
            _transactions = new PendingIncidentTransactionsInternal(context, this);
            _previousIncidents = new CadIncidentPreviousIncidents(this, context);
            _dispositions = new CadIncidentDispositions(context, this);
            _priority = new CadIncidentPriority(this, context);
            _units = new CadIncidentUnits(this);
            // A new incident is not tied to the user's unit until a caller sets `Relationship`.
            _relationship = CadIncidentRelationship.Other;

            // `_incidentInfo` must exist before `_permissions`, which is built from it.
            _incidentInfo = new CadIncidentInfo(context.CadIdentityService, this);
            _permissions = new CadIncidentPermissions(context.FeatureService, _incidentInfo);
            _reportNumbers = new CadIncidentReportNumbers(this, context);
        }

        public string IncidentId => Key;
        /// <summary>
        /// Subscriptions are keyed by the same string as the entity, so `SubscriptionKey` and
        /// `IncidentId` always agree.
        /// </summary>
        public override object SubscriptionKey => Key;

        public IncidentAssociation IncidentAssociation
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _incidentAssociation;
                }
            }
        }

        /// <summary>
        /// Throws if read before any population, because `_incidentAssociation` is still null.
        /// </summary>
        public ICadIncidentKey IncidentDispatchKey
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _incidentAssociation.IncidentKey;
                }
            }
        }

        public string IncidentNumber
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _incidentAssociation.IncidentNumber;
                }
            }
        }

        public Pelravel.Responder.App.Services.Cad.Models.Incident.ICadIncidentReportNumbers ReportNumbers
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _reportNumbers;
                }
            }
        }

        /// <summary>
        /// True once the base class reports content, whether that content came from a summary, a
        /// detail record or a previous-incident update.
        /// </summary>
        public bool IsPopulated => !IsEmpty;
        /// <summary>
        /// An incident counts here if the user has subscribed to it or it is the unit's current
        /// incident, even with no subscription.
        /// </summary>
        public bool IsSubscribedOrCurrent => SubscriptionState == SubscriptionState.Subscribed || Relationship == CadIncidentRelationship.MyCurrent;

        public DateTimeOffset? Created
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _created;
                }
            }
        }

        public ICadIncidentPriority Priority
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _priority;
                }
            }
        }

        public Code Status
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _status?.Value;
                }
            }
        }

        public string StatusCategory
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _statusCategory;
                }
            }
        }

        public DateTimeOffset? WhenStatusDeclared
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenStatusDeclared;
                }
            }
        }

        public ICadPremiseHazards Hazards
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _premiseHazard;
                }
            }
        }

        /// <summary>
        /// These three read `Relationship`, which takes the lock itself; `IsMyIncident` treats a
        /// stacked incident as belonging to the unit just as the current one does.
        /// </summary>
        public bool IsMyCurrent => Relationship == CadIncidentRelationship.MyCurrent;
        public bool IsMyStacked => Relationship == CadIncidentRelationship.MyStacked;
        public bool IsMyIncident => Relationship is CadIncidentRelationship.MyCurrent or CadIncidentRelationship.MyStacked;

        public bool IsMyRecent
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _isMyRecent;
                }
            }
        }

        /// <summary>
        /// True when the annotation marked the incident as recent or the unit currently holds it.
        /// </summary>
        public bool IsMyRecentOrCurrent
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _isMyRecent || IsMyCurrent;
                }
            }
        }

        public bool IsPreviousIncident
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _isPreviousIncident;
                }
            }
            // Records a change only when the value differs, so assigning the same value raises no
            // events. `_isClosed` is not recomputed here; the next summary or detail populate does
            // that.
            set
            {
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isPreviousIncident != value)
                    {
                        _isPreviousIncident = value;
                        updateContext.RecordChange();
                    }
                });
            }
        }

        public CadIncidentRelationship Relationship
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _relationship;
                }
            }
            // On a real change, `_assignedUnits` is told whether this is now the current incident
            // within the same update context, so its changes are published together with this one.
            set
            {
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_relationship != value)
                    {
                        _relationship = value;
                        updateContext.RecordChange();
                        _assignedUnits.UpdateIsCurrentIncident(IsMyCurrent, updateContext);
                    }
                });
            }
        }

        public ICadIncidentNature Nature
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _nature;
                }
            }
        }

        public ICadIncidentLocation Location
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _location;
                }
            }
        }

        /// <summary>
        /// Falls back to the default icon when no icon has arrived or after `Depopulate` has
        /// cleared it.
        /// </summary>
        public IIconDefinition Icon
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _icon ?? CadIncidentExtensions.DefaultIcon;
                }
            }
        }

        /// <summary>
        /// `Beat` and `Area` come from the location's jurisdiction and are null while there is no
        /// location.
        /// </summary>
        public Code Beat
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _location?.Jurisdiction?.Beat;
                }
            }
        }

        public Code Area
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _location?.Jurisdiction?.Area;
                }
            }
        }

        public Code Agency
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _agency?.Value;
                }
            }
        }

        public ICadIncidentInfo IncidentInfo
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _incidentInfo;
                }
            }
        }

        /// <summary>
        /// Searches provisioning on every read rather than caching, so a provisioning refresh is
        /// picked up. It yields null when provisioning is absent or no IRF has a matching
        /// `ExternalId`.
        /// </summary>
        public IRFV2 CurrentIrf
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return this.Context.ProvisioningService.Provisioning?.AllIRFs.FirstOrDefault(x => x.ExternalId == _currentIrfKey);
                }
            }
        }

        public ICadIncidentAssignedUnits AssignedUnits
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _assignedUnits;
                }
            }
        }

        public ICadIncidentUnits Units
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _units;
                }
            }
        }

        public ICadIncidentComments Comments
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _dispatchComments;
                }
            }
        }

        /// <summary>
        /// Returns the same object as `Comments`, typed as the concrete class for internal callers
        /// that need more than the interface.
        /// </summary>
        public CadIncidentComments CommentsInternal
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _dispatchComments;
                }
            }
        }

        public ICadIncidentPreviousIncidents PreviousIncidents
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _previousIncidents;
                }
            }
        }

        public ICadIncidentDispositions Dispositions
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _dispositions;
                }
            }
        }

        public DateTimeOffset? WhenFirstUnitArrived
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenFirstUnitArrived;
                }
            }
        }

        public DateTimeOffset? WhenFirstUnitEnrouted
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenFirstUnitEnrouted;
                }
            }
        }

        public DateTimeOffset? WhenFirstUnitDispatched
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenFirstUnitDispatched;
                }
            }
        }

        public DateTimeOffset? WhenFirstUnitAssigned
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenFirstUnitAssigned;
                }
            }
        }

        public DateTimeOffset? WhenUpdated
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _whenUpdated;
                }
            }
        }

        public bool IsClosed
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _isClosed;
                }
            }
        }

        /// <summary>
        /// These three skip the lock because their fields are readonly and assigned only in the
        /// constructor.
        /// </summary>
        public ICadIncidentInvolvedPeople InvolvedPeople => _involvedPeople;
        public ICadIncidentInvolvedVehicles InvolvedVehicles => _involvedVehicles;

        public ICadIncidentPermissions Permissions => _permissions;

        public Code Source
        {
            get
            {
                using (Lock.EnterScope())
                {
                    return _source?.Value;
                }
            }
        }

        /// <summary>
        /// Snapshot of the locally editable type fields, meant to pair with
        /// `UpdateFromIncidentEditDto`; a missing nature or modifying circumstance yields null
        /// keys.
        /// </summary>
        public IncidentTypeUpdate ToIncidentEditDto()
        {
            using (Lock.EnterScope())
            {
                return new IncidentTypeUpdate
                {
                    Priority = _priority?.Value,
                    NatureKey = _nature?.Nature?.Id,
                    ModifyingCircumstanceKey = _nature?.ModifyingCircumstance?.Id
                };
            }
        }

        public IPendingIncidentTransactions Transactions => _transactions;

        /// <summary>
        /// Needs `_location` to exist, which holds only after a populate or previous-incident
        /// update; then queues the content and model change events.
        /// </summary>
        public void UpdateFromAddressEditDto(Address dto, ICadUpdateContext updateContext)
        {
            _location.UpdateFromAddressDto(dto, updateContext);
            FireContentsChanged(updateContext);
        }

        /// <summary>
        /// `isLocalModified` defaults to true so that edits made on the device are flagged as local
        /// unless the caller says otherwise.
        /// </summary>
        public void AddOrUpdateVehicle(
            InvolvedVehicle vehicle,
            ICadUpdateContext context,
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
        /// Events fire only when the vehicle was actually removed; false means nothing changed and
        /// nothing is published.
        /// </summary>
        public bool RemoveVehicle(string key, ICadUpdateContext updateContext)
        {
            var success = _involvedVehicles.Remove(key, updateContext);

            if (success)
            {
                FireContentsChanged(updateContext);
            }

            return success;
        }

        public void AddOrUpdatePerson(
            Subject subject,
            ICadUpdateContext updateContext,
            bool isLocalModified = true)
        {
            _involvedPeople.UpdateFromEdit(subject, updateContext, isLocalModified);
            FireContentsChanged(updateContext);
        }

        public bool RemovePerson(ICadIncidentInvolvedPerson person, ICadUpdateContext updateContext)
        {
            return RemovePerson(person.Key, updateContext);
        }

        /// <summary>
        /// Same contract as `RemoveVehicle`: no event when the key was not found.
        /// </summary>
        public bool RemovePerson(string key, ICadUpdateContext updateContext)
        {
            var success = _involvedPeople.Remove(key, updateContext);

            if (success)
            {
                FireContentsChanged(updateContext);
            }

            return success;
        }

        /// <summary>
        /// Detail wins when both parts are present. If neither is present, only the icon and the
        /// recent flag are applied and the rest keeps its earlier values.
        /// </summary>
        protected override void PopulateFromDto(AnnotatedIncident annotatedDetailsDto, ICadUpdateContext updateContext)
        {
            if (annotatedDetailsDto.Dto.IncidentDetail != null)
            {
                PopulateFromDetails(annotatedDetailsDto.Dto.IncidentDetail, updateContext);
            }
            else if (annotatedDetailsDto.Dto.IncidentSummary != null)
            {
                PopulateFromSummary(annotatedDetailsDto.Dto.IncidentSummary, updateContext);
            }

            // A null icon leaves the previous icon in place, so an update without an icon does not
            // reset it to the default.
            UpdateIconUnsafe(annotatedDetailsDto.Dto.IncidentIcon);
            _isMyRecent = annotatedDetailsDto.IsMyRecent ?? false;
        }

        /// <summary>
        /// A summary carries no detail-level data. This path refreshes the top-level fields, then
        /// clears people, vehicles, comments, hazard details, dispositions, previous incidents,
        /// units and first-unit times, so nothing from an older detail record lingers beside newer
        /// summary fields.
        /// </summary>
        private void PopulateFromSummary(IncidentSummary summaryDto, ICadUpdateContext updateContext)
        {
            var key = new CadIncidentKey(summaryDto.IncidentHandle.Key, summaryDto.IncidentHandle.DispatchKey);

            // Report numbers must be refreshed first because the new association is built from
            // their `PossibleCaseNumbers`.
            _reportNumbers.UpdateReportNumbers(summaryDto.IncidentHandle.Alias, summaryDto.ReportNumbers, updateContext);

            UpdateIncidentAssociation(
                new IncidentAssociation(
                    key,
                    summaryDto.IncidentHandle.Alias,
                    _reportNumbers.PossibleCaseNumbers),
                updateContext);
            _created = summaryDto.WhenCreated;

            _status = new Lazy<Code>(() =>
                CodedValueSource.GetIncidentStatus(summaryDto.StatusKey));
            _statusCategory = summaryDto.StatusCategoryKey;
            // Example: a previous incident whose summary still shows an open status stays closed,
            // because the flag is checked first.
            _isClosed = _isPreviousIncident || summaryDto.StatusCategoryKey.IsClosedStatusKey();
            _currentIrfKey = null;
            _whenStatusDeclared = summaryDto.WhenStatusDeclared;

            // For a previous incident the nature already set by `UpdateFromPreviousIncident` is
            // kept instead of being overwritten by the summary.
            UpdateNatureIfNotPrevious(summaryDto.Nature, updateContext);
            UpdateLocation(summaryDto.Location, updateContext);

            // The label only tags the warning logged by `GetAgencyCode`; the lookup itself runs on
            // first read of `Agency`, not here.
            _agency = new Lazy<Code>(() => GetAgencyCode(summaryDto.AgencyKey, "summary"));

            _priority.UpdatePriority(updateContext, summaryDto.AgencyKey, summaryDto.Priority);

            _involvedPeople.Clear(updateContext);
            _involvedVehicles.Clear(updateContext);
            // The summary path reports a report-number update to pending transactions, while the
            // detail path reports a full incident update.
            _transactions.NotifyGenerateReportNumberUpdateReceived(updateContext);
            _whenFirstUnitArrived = null;
            _whenFirstUnitEnrouted = null;
            _whenFirstUnitDispatched = null;
            _whenFirstUnitAssigned = null;
            _whenUpdated = null;
            _dispositions.Clear(updateContext);
            _source = null;
            _dispatchComments.Clear(updateContext);
            _premiseHazard.RemoveDetails(updateContext);
            // Assigned units are rebuilt from the summary rather than cleared, since the summary
            // still lists them.
            _assignedUnits.UpdateFromSummary(summaryDto, updateContext);
            _previousIncidents.Clear(updateContext);
            _units.Clear(updateContext);
        }

        /// <summary>
        /// Mirrors `PopulateFromSummary` for the top-level fields, then fills the detail-only parts
        /// that the summary path clears.
        /// </summary>
        private void PopulateFromDetails(SingleDispatchIncident detailsDto, ICadUpdateContext updateContext)
        {
            var dispatchDto = detailsDto.Dispatch;
            var key = new CadIncidentKey(detailsDto.Key, dispatchDto.Key);

            _reportNumbers.UpdateReportNumbers(detailsDto.Alias, dispatchDto.ReportNumbers, updateContext);

            UpdateIncidentAssociation(
                new IncidentAssociation(
                    key,
                    detailsDto.Alias,
                    _reportNumbers.PossibleCaseNumbers),
                updateContext);

            _created = detailsDto.WhenCreated;

            _status = new Lazy<Code>(() =>
                CodedValueSource.GetIncidentStatus(dispatchDto.StatusKey));
            _statusCategory = dispatchDto.StatusCategory;
            // Same closure rule as the summary path, but read from the dispatch status category.
            _isClosed = _isPreviousIncident || dispatchDto.StatusCategory.IsClosedStatusKey();
            _currentIrfKey = dispatchDto.CurrentIRFKey;
            _whenStatusDeclared = dispatchDto.WhenStatusDeclared;

            UpdateNatureIfNotPrevious(dispatchDto.Nature, updateContext);
            UpdateLocation(dispatchDto.Location, updateContext);

            _agency = new Lazy<Code>(() => GetAgencyCode(detailsDto.Dispatch.AgencyKey, "details"));

            _priority.UpdatePriority(updateContext, detailsDto.Dispatch.AgencyKey, dispatchDto.Priority);

            _involvedPeople.UpdateFromDtos(detailsDto.Subjects, updateContext);
            _involvedVehicles.UpdateFromDtos(detailsDto.Vehicles, updateContext);
            // Lets pending local transactions react to a full incident update before the remaining
            // parts are refreshed in this same update.
            _transactions.NotifyIncidentUpdateReceived(updateContext);
            _dispositions.UpdateFromDto(detailsDto.Dispatch.Dispositions, updateContext);
            _source = new Lazy<Code>(() =>
                CodedValueSource.GetIncidentSource(dispatchDto.IncidentSourceKey));
            // These times are overwritten on every detail populate, so `LoadCommentsFromDto` can
            // only move `_whenUpdated` forward until the next detail update arrives.
            _whenFirstUnitArrived = detailsDto.Dispatch.WhenFirstUnitArrived;
            _whenFirstUnitEnrouted = detailsDto.Dispatch.WhenFirstUnitEnrouted;
            _whenFirstUnitDispatched = detailsDto.Dispatch.WhenFirstUnitDispatched;
            _whenFirstUnitAssigned = detailsDto.Dispatch.WhenFirstUnitAssigned;
            _whenUpdated = detailsDto.WhenUpdated;

            _assignedUnits.UpdateFromDetails(detailsDto.Dispatch, updateContext);
            _units.UpdateFromDetails(detailsDto.Dispatch, updateContext);
        }

        /// <summary>
        /// Runs lazily on first read of `Agency` or during a search, with log entries scoped to
        /// this incident's ids. A null key is logged and still passed to the lookup; the result is
        /// null when the trusted-agency table is missing or has no matching code.
        /// </summary>
        private Code? GetAgencyCode(string? agencyKey, string dtoType)
        {
            using (_logger.NewScope(s => s.IncidentIds(this), true))
            {
                if (agencyKey == null)
                {
                    _logger.LogWarning("Unabled to get CAD agency code for incident: agency key is null in {DtoType}", dtoType);
                }

                var agencyCode = CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeById(agencyKey);

                if (agencyCode == null)
                {
                    _logger.LogWarning("Unabled to get CAD agency code for incident: code not found for agency key {AgencyKey} in {DtoType}", agencyKey, dtoType);
                }

                return agencyCode;
            }
        }

        /// <summary>
        /// Public entry point that wraps the update so the model change event is published after it
        /// completes.
        /// </summary>
        public void UpdateFromPreviousIncident(PreviousIncident dto)
        {
            Update(context => UpdateFromPreviousIncident(dto, context));
        }

        /// <summary>
        /// The flags are set first and stay set, so every later populate keeps the incident closed
        /// and its nature untouched. Only the alias is given to the report numbers, because no
        /// report-number list is passed.
        /// </summary>
        private void UpdateFromPreviousIncident(PreviousIncident dto, ICadUpdateContext updateContext)
        {
            _isPreviousIncident = true;
            _isClosed = true;

            var key = new CadIncidentKey(dto.IncidentHandle.Key, dto.IncidentHandle.DispatchKey);

            _reportNumbers.UpdateReportNumbers(dto.IncidentHandle.Alias, null, updateContext);

            UpdateIncidentAssociation(
                new IncidentAssociation(
                    key,
                    dto.IncidentHandle.Alias,
                    _reportNumbers.PossibleCaseNumbers),
                updateContext);

            // Unlike the populate paths, this one always updates the nature, since this record is
            // what gives a previous incident its nature.
            UpdateNature(dto.Nature, updateContext);
            UpdateLocation(dto.Location, updateContext);
            _dispositions.UpdateFromDto(dto.Dispositions, updateContext);
            _created = dto.WhenCreated;

            updateContext.FireEventPostUpdate(ModelChanged, this);
        }

        /// <summary>
        /// Raises `IncidentAssociationChanged` only when the new association is unequal to the old
        /// one, so the first population from null always raises it and identical repeats never do.
        /// </summary>
        private void UpdateIncidentAssociation(IncidentAssociation incidentAssociation, ICadUpdateContext updateContext)
        {
            if (!Equals(_incidentAssociation, incidentAssociation))
            {
                _incidentAssociation = incidentAssociation;
                updateContext.FireEventPostUpdate(IncidentAssociationChanged, this);
            }
        }

        /// <summary>
        /// A null icon keeps whatever icon was set before.
        /// </summary>
        private void UpdateIconUnsafe(IncidentIcon? incidentIcon)
        {
            if (incidentIcon != null)
            {
                _icon = IconDefinition.FromIncidentIcon(incidentIcon);
            }
        }

        /// <summary>
        /// Needs `Agency` to resolve, because its `Id` is dereferenced for the priority. The nature
        /// is created on demand and both keys are resolved through the code tables before being
        /// applied.
        /// </summary>
        public void UpdateFromIncidentEditDto(IncidentTypeUpdate editDto, ICadUpdateContext updateContext)
        {
            _priority.UpdatePriority(updateContext, Agency.Id, editDto.Priority);

            if (_nature == null)
            {
                _nature = new CadIncidentNature(this, Context);
            }

            _nature.UpdateNature(CodedValueSource.GetIncidentNature(editDto.NatureKey));
            _nature.UpdateModifyingCircumstance(
                CodedValueSource.GetIncidentNatureModifyingCircumstance(editDto.ModifyingCircumstanceKey));
            FireContentsChanged(updateContext);
        }

        /// <summary>
        /// Every content change also raises `ModelChanged`, queued on the context so that listeners
        /// run after the update ends.
        /// </summary>
        protected override void FireContentsChanged(ICadUpdateContext updateContext)
        {
            base.FireContentsChanged(updateContext);
            updateContext.FireEventPostUpdate(ModelChanged, this);
        }

        /// <summary>
        /// Both presence checks tolerate a null annotation or a null inner DTO and report false.
        /// </summary>
        protected override bool SummaryPresentUnsafe(AnnotatedIncident dto)
        {
            return dto?.Dto?.IncidentSummary != null;
        }

        protected override bool DetailsPresentUnsafe(AnnotatedIncident dto)
        {
            return dto?.Dto?.IncidentDetail != null;
        }

        /// <summary>
        /// Clears the part on the given DTO in place, so later presence checks on the same object
        /// see it as missing.
        /// </summary>
        protected override void RemoveSummaryFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
            {
                dto.Dto.IncidentSummary = null;
            }
        }

        protected override void RemoveDetailsFromDtoUnsafe(AnnotatedIncident dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
            {
                dto.Dto.IncidentDetail = null;
            }
        }

        /// <summary>
        /// Previous incidents keep created time, nature, location and dispositions so they stay
        /// listable. Relationship, recent flag, closure, agency, source, `_whenUpdated`, report
        /// numbers and association are not touched here and keep their last values.
        /// </summary>
        protected override void Depopulate(ICadUpdateContext updateContext)
        {
            if (!_isPreviousIncident)
            {
                _created = null;
                _nature = null;
                _location = null;
                _dispositions.Clear(updateContext);
            }

            _priority.Reset(updateContext);
            _status = null;
            _statusCategory = null;
            _currentIrfKey = null;
            _whenStatusDeclared = null;
            _icon = null;
            _whenFirstUnitArrived = null;
            _whenFirstUnitEnrouted = null;
            _whenFirstUnitDispatched = null;
            _whenFirstUnitAssigned = null;
            _involvedPeople.Clear(updateContext);
            _involvedVehicles.Clear(updateContext);
            _transactions.Reset(updateContext);
            _dispatchComments.Clear(updateContext);
            _premiseHazard.RemoveDetails(updateContext);
            _assignedUnits.Depopulate(updateContext);
            _previousIncidents.Depopulate(updateContext);
            _units.Depopulate(updateContext);
        }

        /// <summary>
        /// Current and stacked incidents both count as belonging to the unit.
        /// </summary>
        protected override bool BelongsToCurrentUnitUnsafe()
        {
            return IsMyIncident;
        }

        /// <summary>
        /// The three public loaders each run their private counterpart inside an update, so their
        /// events are published when it completes.
        /// </summary>
        public void LoadPremiseHazardsFromDto(SavedPremiseHazards savedPremiseHazards)
        {
            Update(context => LoadPremiseHazardsFromDto(savedPremiseHazards, context));
        }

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
            updateContext.FireEventPostUpdate(ModelChanged, this);
        }

        /// <summary>
        /// An incident that is itself a previous incident ignores any list of previous incidents
        /// and raises no event.
        /// </summary>
        private void LoadPreviousIncidentsFromDto(SavedPreviousIncidents savedPreviousIncidents, ICadUpdateContext updateContext)
        {
            if (_isPreviousIncident)
            {
                return;
            }

            _previousIncidents.UpdateFromDtos(
                savedPreviousIncidents.Etag, savedPreviousIncidents.PreviousIncidents, updateContext);
            updateContext.FireEventPostUpdate(ModelChanged, this);
        }

        /// <summary>
        /// Comments are stored first and pending transactions told about them; then `_whenUpdated`
        /// moves to the newest comment time only if that is later.
        /// </summary>
        private void LoadCommentsFromDto(string etag, ICollection<IncidentComment> comments, ICadUpdateContext updateContext)
        {
            _dispatchComments.UpdateFromDtos(etag, comments, updateContext);
            _transactions.NotifyCommentUpdateReceived(updateContext);

            var mostRecentCommentTime = comments
                .OrderByDescending(x => x.WhenEntered)
                .Select(x => x.WhenEntered)
                .FirstOrDefault();

            // Example: `_whenUpdated` at 10:00 and newest comment at 10:05 gives 10:05, while a
            // newest comment at 09:50 leaves 10:00. An empty list, or a null `_whenUpdated` as
            // after a summary populate, makes the lifted comparison false and leaves it unchanged.
            if (mostRecentCommentTime > _whenUpdated)
            {
                _whenUpdated = mostRecentCommentTime;
            }

            FireContentsChanged(updateContext);
        }

        private void UpdateNatureIfNotPrevious(Nature dispatchNature, ICadUpdateContext updateContext)
        {
            if (_isPreviousIncident)
            {
                return;
            }

            UpdateNature(dispatchNature, updateContext);
        }

        /// <summary>
        /// Creates the nature on first use, then updates the same instance so `Nature` references
        /// stay valid.
        /// </summary>
        private void UpdateNature(Nature dispatchNature, ICadUpdateContext updateContext)
        {
            if (_nature == null)
            {
                _nature = new CadIncidentNature(this, Context);
            }

            _nature.UpdateFromDto(dispatchNature, updateContext);
        }

        /// <summary>
        /// The first call builds the location from the DTO. Later calls update that instance in
        /// place, so `Beat` and `Area` follow it.
        /// </summary>
        private void UpdateLocation(Location location, ICadUpdateContext updateContext)
        {
            if (_location == null)
            {
                _location = new CadIncidentLocation(this, location, updateContext, Context);
            }
            else
            {
                _location.UpdateFromDto(location, updateContext);
            }
        }

        /// <summary>
        /// Matches report numbers first, then the listed display fields, then location, nature,
        /// assigned units and dispositions, stopping at the first hit. Reading `_agency` here
        /// triggers its lazy lookup, and `IncidentNumber` needs the incident to have been
        /// populated.
        /// </summary>
        public bool ContainsText(string textFilter)
        {
            using (Lock.EnterScope())
            {
                return _reportNumbers.ContainsText(textFilter)
                       || FilterUtil.ContainsAnyFilterText(textFilter, new string?[]
                       {
                           IncidentNumber,
                           this.GetShortIncidentNumber(),
                           _priority.Value,
                           _status?.Value.DisplayString(),
                           Beat?.DisplayString(),
                           Area?.DisplayString(),
                           _agency?.Value?.Code1
                       })
                       || (_location?.ContainsText(textFilter) ?? false)
                       || (_nature?.ContainsText(textFilter) ?? false)
                       || (_assignedUnits?.ContainsText(textFilter) ?? false)
                       || _dispositions?.ContainsText(textFilter) == true;
            }
        }

        /// <summary>
        /// Both calls delegate to the converter created for this instance and do not take the lock
        /// here.
        /// </summary>
        public IEntityData GetEntityData()
        {
            return _masterEntityConverter.GetEntityData();
        }

        public MasterEntity? GetMasterEntity()
        {
            return _masterEntityConverter.GetMasterEntity();
        }
    }
}

/*
 * Keeps one response unit's state, rebuilt from whichever streamed part is present: a detail
 * record fills every field, while a summary fills the core fields and empties description,
 * capabilities, equipment and personnel. Status, status category, next status and agency are
 * stored as Lazy lookups against CodedValueSource, so the code tables are consulted only when a
 * property is first read after each update. Every getter reads under the shared Lock, and updates
 * pass an ICadUpdateContext that records changes and queues post-update events. Location info
 * supplied separately overrides the streamed location and sets the icon, and the IsCurrent flag is
 * pushed down to the assigned incidents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Internal.Models.Summarised;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Update;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Collections.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    public class CadUnit : CadSummarisedEntityBase<string, AnnotatedUnit>, ICadUnitInternal
    {
        /// <summary>
        /// The four sub-collections are created once and never replaced; populating and
        /// depopulating refill or clear them in place, so AssignedIncidents always returns the same
        /// object.
        /// </summary>
        private readonly CadUnitAssignedIncidents _assignedIncidents;
        private readonly CadUnitCapabilities _capabilities;
        private readonly CadUnitEquipments _equipments;
        private readonly CadUnitPersonnels _personnel;

        private string _callSign;
        private string _description;
        private string _agencyKey;
        /// <summary>
        /// Each Lazy captures the DTO it was built from and is replaced on every populate, so a
        /// code looked up for an earlier DTO is never reused; null means no data yet or
        /// depopulated, and the getter then returns null.
        /// </summary>
        private Lazy<Code> _status;
        private Lazy<Code> _statusCategory;
        private Lazy<Code> _agency;
        private Lazy<ICategorizedUnitStatus> _nextStatus;
        private string _lastUnitComment;
        private DateTimeOffset? _whenStatusDeclared;
        private GeoCoordinate? _location;
        private ICollection<string> _areaKeys;

        /// <summary>
        /// Set only by UpdateFromUnitLocations; while non-null it takes the place of _location and
        /// supplies the icon.
        /// </summary>
        private ILocationInfo _pipelineLocationInfo;
        private bool _isCurrent;
        private bool _isAssignedWithCurrent;

        public CadUnit(string key, ICadContextInternal context) : base(key, context)
        {
            _assignedIncidents = new CadUnitAssignedIncidents(this, context);
            _capabilities = new CadUnitCapabilities(this, context.CodedValueSource);
            _equipments = new CadUnitEquipments(this);
            _personnel = new CadUnitPersonnels(this, context.CodedValueSource);
        }

        /// <summary>
        /// The unit id and the subscription key are both the entity key given to the constructor.
        /// </summary>
        public string UnitId => Key;

        public override object SubscriptionKey => Key;

        public string CallSign
        {
            get { lock (Lock) { return _callSign; } }
        }

        public string Description
        {
            get { lock (Lock) { return _description; } }
        }

        public Code StatusCategory
        {
            // Reading Value runs the code lookup on first access, and does so while Lock is held.
            get { lock (Lock) { return _statusCategory?.Value; } }
        }

        public ICategorizedUnitStatus NextStatus
        {
            get { lock (Lock) { return _nextStatus?.Value; } }
        }

        public Code Status
        {
            get { lock (Lock) { return _status?.Value; } }
        }

        public Code Agency
        {
            get { lock (Lock) { return _agency?.Value; } }
        }

        public DateTimeOffset? WhenStatusDeclared
        {
            get { lock (Lock) { return _whenStatusDeclared; } }
        }

        public string LastUnitComment
        {
            get { lock (Lock) { return _lastUnitComment; } }
        }

        public string AgencyKey
        {
            get { lock (Lock) { return _agencyKey; } }
        }

        public GeoCoordinate? Location
        {
            // Any non-null pipeline info wins, even when its own Location is null; the coordinate
            // from the last summary or detail DTO shows only when no info has been supplied.
            get { lock (Lock) { return _pipelineLocationInfo != null ? _pipelineLocationInfo.Location : _location; } }
        }

        public IIconDefinition Icon
        {
            // Falls back to the default icon when there is no pipeline info or it carries no icon
            // definition.
            get { lock (Lock) { return _pipelineLocationInfo?.IconDefinition ?? CadUnitExtensions.DefaultIcon; } }
        }

        public IReadOnlyCollection<string> AreaKeys
        {
            // Returns a fresh copy, so later updates do not change a list already handed out; with
            // no jurisdictional assignment an empty list is returned, never null.
            get { lock (Lock) { return _areaKeys?.ToList() ?? new List<string>(); } }
        }

        public bool IsCurrent
        {
            get
            {
                lock (Lock)
                {
                    return _isCurrent;
                }
            }
            set
            {
                // The change is recorded and passed on only when the value differs, so setting the
                // same value again records nothing and the assigned incidents are not touched.
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isCurrent != value)
                    {
                        _isCurrent = value;
                        updateContext.RecordChange();
                        // The assigned incidents are updated within the same update context, so
                        // their changes are grouped with this one.
                        _assignedIncidents.UpdateIsCurrentUnit(value, updateContext);
                    }
                });
            }
        }

        public ICadUnitAssignedIncidents AssignedIncidents
        {
            get
            {
                lock (Lock)
                {
                    return _assignedIncidents;
                }
            }
        }

        public IReadOnlyCollection<ICadUnitCapability> Capabilities
        {
            get
            {
                lock (Lock)
                {
                    return _capabilities?.Values;
                }
            }
        }

        public IReadOnlyCollection<ICadUnitEquipment> Equipment
        {
            get
            {
                lock (Lock)
                {
                    return _equipments?.Values;
                }
            }
        }

        public IReadOnlyCollection<ICadUnitPersonnel> Personnel
        {
            get
            {
                lock (Lock)
                {
                    return _personnel?.Values;
                }
            }
        }

        public bool IsAssignedWithCurrent
        {
            get
            {
                lock (Lock)
                {
                    return _isAssignedWithCurrent;
                }
            }
            set
            {
                // Unlike IsCurrent, this flag is not passed down to the assigned incidents.
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isAssignedWithCurrent != value)
                    {
                        _isAssignedWithCurrent = value;
                        updateContext.RecordChange();
                    }
                });
            }
        }

        /// <summary>
        /// Details take precedence: when a DTO carries both a detail and a summary, only the detail
        /// is applied, and with neither, no field changes.
        /// </summary>
        protected override void PopulateFromDto(AnnotatedUnit annotatedUnitDetails, ICadUpdateContext updateContext)
        {
            if (annotatedUnitDetails.Dto.Data.UnitDetail != null)
            {
                PopulateFromDetails(annotatedUnitDetails.Dto.Data.UnitDetail, updateContext);
            }
            else if (annotatedUnitDetails.Dto.Data.UnitSummary != null)
            {
                PopulateFromSummary(annotatedUnitDetails.Dto.Data.UnitSummary, updateContext);
            }
        }

        /// <summary>
        /// A summary has no description, capabilities, equipment or personnel, so these are emptied
        /// rather than kept from an earlier detail record; a unit that had three capabilities from
        /// details reports none once a summary arrives.
        /// </summary>
        private void PopulateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
        {
            _agencyKey = summaryDto.AgencyKey;
            // In a summary the call sign sits inside UnitHandle; a missing handle leaves it null.
            _callSign = summaryDto.UnitHandle?.CallSign;
            // The lookup runs only when Status is first read, and until then the closure keeps
            // summaryDto alive.
            _status = new Lazy<Code>(() => CodedValueSource.GetUnitStatus(summaryDto.StatusKey));
            _statusCategory =
                new Lazy<Code>(() => CodedValueSource.GetUnitStatusCategory(summaryDto.StatusCategoryKey));
            _areaKeys = summaryDto.JurisdictionalAssignment?.AreaKeys?.ToList();
            _agency = new Lazy<Code>(() =>
                CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(summaryDto.AgencyKey));
            _nextStatus = new Lazy<ICategorizedUnitStatus>(() =>
                CodedValueSource.GetCategorizedUnitStatus(summaryDto.NextStatusKey));
            _whenStatusDeclared = summaryDto.WhenStatusDeclared;
            _lastUnitComment = summaryDto.LastUnitComment?.Comment;
            _location = CadUnitExtensions.ToGeoCoordinate(summaryDto.CurrentLocation);
            _description = null;
            _capabilities.Clear(updateContext);
            _equipments.Clear(updateContext);
            _personnel.Clear(updateContext);
            _assignedIncidents.UpdateFromSummary(summaryDto, updateContext);
        }

        /// <summary>
        /// Sets the same fields as PopulateFromSummary, but takes the description from the record
        /// and refills the sub-collections from its capability, equipment and personnel lists.
        /// </summary>
        private void PopulateFromDetails(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
        {
            _agencyKey = detailsDto.AgencyKey;
            _callSign = detailsDto.CallSign;
            _status = new Lazy<Code>(() => CodedValueSource.GetUnitStatus(detailsDto.StatusKey));
            _statusCategory = new Lazy<Code>(() => CodedValueSource.GetUnitStatusCategory(detailsDto.StatusCategoryKey));
            _nextStatus = new Lazy<ICategorizedUnitStatus>(() =>
                CodedValueSource.GetCategorizedUnitStatus(detailsDto.NextStatusKey));
            _areaKeys = detailsDto.JurisdictionalAssignment?.AreaKeys?.ToList();
            _agency = new Lazy<Code>(() =>
                CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(detailsDto.AgencyKey));
            _whenStatusDeclared = detailsDto.WhenStatusDeclared;
            _lastUnitComment = detailsDto.LastUnitComment?.Comment;
            _location = CadUnitExtensions.ToGeoCoordinate(detailsDto.CurrentLocation);
            _description = detailsDto.UnitDescription;
            _capabilities.UpdateFromDtos(detailsDto.Capabilities, updateContext);
            _equipments.UpdateFromDtos(detailsDto.Equipment, updateContext);
            _personnel.UpdateFromDtos(detailsDto.AssignedPersonnel, updateContext);
            _assignedIncidents.UpdateFromDetails(detailsDto, updateContext);
        }

        /// <summary>
        /// A null argument clears the pipeline info, so Location falls back to the streamed
        /// coordinate and Icon falls back to the default.
        /// </summary>
        public void UpdateFromUnitLocations(ICadUnitLocations locations)
        {
            bool locationUpdated;
            lock (Lock)
            {
                locationUpdated = this.SetValueUnsafe(ref _pipelineLocationInfo, locations?.LocationInfo);
            }

            // The event is raised after Lock is released, and only when SetValueUnsafe reports
            // that the stored info changed.
            if (locationUpdated)
            {
                LocationUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Matches the filter against the call sign and status code first, then against the
        /// assigned incidents; reading the status Value may run the code lookup.
        /// </summary>
        public bool ContainsText(string textFilter)
        {
            lock (Lock)
            {
                return FilterUtil.ContainsAnyFilterText(textFilter, _callSign, _status?.Value?.Code1) ||
                       _assignedIncidents.ContainsText(textFilter);
            }
        }

        /// <summary>
        /// Reads _isCurrent without taking Lock.
        /// </summary>
        protected override bool BelongsToCurrentUnitUnsafe()
        {
            return _isCurrent;
        }

        /// <summary>
        /// A null at any level of the DTO counts as no summary.
        /// </summary>
        protected override bool SummaryPresentUnsafe(AnnotatedUnit dto)
        {
            return dto?.Dto?.Data?.UnitSummary != null;
        }

        protected override bool DetailsPresentUnsafe(AnnotatedUnit dto)
        {
            return dto?.Dto?.Data?.UnitDetail != null;
        }

        /// <summary>
        /// Changes the passed DTO itself by dropping its summary part; a DTO whose Dto is null is
        /// left as it is.
        /// </summary>
        protected override void RemoveSummaryFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
            {
                dto.Dto.Data.UnitSummary = null;
            }
        }

        protected override void RemoveDetailsFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
            {
                dto.Dto.Data.UnitDetail = null;
            }
        }

        public event EventHandler LocationUpdated;

        /// <summary>
        /// Also queues LocationUpdated to fire after the update, so any contents change notifies
        /// location listeners, not only changes from UpdateFromUnitLocations.
        /// </summary>
        protected override void FireContentsChanged(ICadUpdateContext updateContext)
        {
            base.FireContentsChanged(updateContext);
            updateContext.FireEventPostUpdate(LocationUpdated, this);
        }

        /// <summary>
        /// Clears status, status category, declaration time, description and the sub-collections;
        /// call sign, agency, next status, comment, area keys, location and pipeline info keep
        /// their last values.
        /// </summary>
        protected override void Depopulate(ICadUpdateContext updateContext)
        {
            _status = null;
            _statusCategory = null;
            _whenStatusDeclared = null;
            _description = null;
            _capabilities.Clear(updateContext);
            _equipments.Clear(updateContext);
            _personnel.Clear(updateContext);
            _assignedIncidents.Depopulate(updateContext);
        }
    }
}

/*
 * Keeps the client-side state of one CAD unit, filled from streamed AnnotatedUnit DTOs that carry
 * either a full detail record or a lighter summary. PopulateFromDto prefers the detail record,
 * copies scalar fields, resolves keys to codes through the coded value source, and pushes
 * collections into child collection objects that share the unit's update context. Getters read
 * under Lock, while the property setters run inside UpdateAndFireIfChanged and record a change
 * only when the value differs. A separate location feed overrides the DTO location and icon and
 * raises LocationUpdated. Session changes recompute monitored-area membership until Depopulate
 * unsubscribes.
 */
using MoreLinq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <summary>Model for a Unit in the system.</summary>
    public class CadUnit : CadSummarisedEntityBase<string, AnnotatedUnit>, ICadUnitInternal
    {
        /// <summary>
        /// Child collections are created once and never replaced; the populate methods update or
        /// clear them in place, so references returned by the getters stay attached to this unit.
        /// </summary>
        private readonly CadUnitAssignedIncidents _assignedIncidents;
        private readonly CadUnitCapabilities _capabilities;
        private readonly CadUnitEquipments _equipments;
        private readonly CadUnitPersonnels _personnel;
        private readonly CadUnitPeople _people;
        private readonly ICadCurrentSession _currentSession;
        private string _callSign;
        private string _description;
        private string _agencyKey;
        private Code _status;
        private Code _statusCategory;
        private Code _agency;
        private ICategorizedUnitStatus _nextStatus;
        private string _lastUnitComment;
        private DateTimeOffset? _whenStatusDeclared;
        /// <summary>
        /// Location taken from the DTO; used only when no pipeline location is set.
        /// </summary>
        private GeoCoordinate? _location;
        /// <summary>
        /// Set by UpdateFromUnitLocations and takes precedence over the DTO location and the
        /// default icon.
        /// </summary>
        private ILocationInfo _pipelineLocationInfo;
        /// <summary>
        /// Null until a DTO with jurisdictional area keys arrives; AreaKeys hands out copies, never
        /// this list.
        /// </summary>
        private ICollection<string> _areaKeys;
        private bool _isAssignedWithCurrent;
        private bool _isInMonitoredAreas;
        private bool _isCurrent;

        /// <summary>Constructor.</summary>
        public CadUnit(string key, ICadContextInternal context, ICadCurrentSession currentSession)
            : base(key, context)
        {
            // Each child gets this unit as its parent.
            _assignedIncidents = new CadUnitAssignedIncidents(this, context);
            _capabilities = new CadUnitCapabilities(this, context.CodedValueSource);
            _equipments = new CadUnitEquipments(this);
            _personnel = new CadUnitPersonnels(this, context.CodedValueSource);
            _people = new CadUnitPeople(this);

            _currentSession = currentSession;
            // The session holds a delegate to this unit until Depopulate removes it, so the unit
            // stays reachable from the session while populated.
            _currentSession.SessionChanged += OnSessionChanged;
        }

        /// <summary>CAD ID of this unit.</summary>
        public string UnitId => Key;

        /// <inheritdoc />
        public override object SubscriptionKey => Key;

        /// <summary>The call sign of the unit.</summary>
        public string CallSign
        {
            get
            {
                lock (Lock)
                {
                    return _callSign;
                }
            }
        }

        /// <summary>A description for the unit.</summary>
        public string Description
        {
            get
            {
                lock (Lock)
                {
                    return _description;
                }
            }
        }

        /// <inheritdoc />
        public Code StatusCategory
        {
            get
            {
                lock (Lock)
                {
                    return _statusCategory;
                }
            }
        }

        /// <inheritdoc />
        public ICategorizedUnitStatus NextStatus
        {
            get
            {
                lock (Lock)
                {
                    return _nextStatus;
                }
            }
        }

        /// <summary>Status of the unit.</summary>
        public Code Status
        {
            get
            {
                lock (Lock)
                {
                    return _status;
                }
            }
        }

        /// <inheritdoc />
        public Code Agency
        {
            get
            {
                lock (Lock)
                {
                    return _agency;
                }
            }
        }

        /// <inheritdoc />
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

        /// <inheritdoc />
        public string LastUnitComment
        {
            get
            {
                lock (Lock)
                {
                    return _lastUnitComment;
                }
            }
        }

        /// <inheritdoc />
        public string AgencyKey
        {
            get
            {
                lock (Lock)
                {
                    return _agencyKey;
                }
            }
        }

        /// <inheritdoc />
        public GeoCoordinate? Location
        {
            get
            {
                lock (Lock)
                {
                    // Pipeline location wins, but if pipeline info exists with a null Location the
                    // DTO location is used, so both sources must be null for this to return null.
                    return _pipelineLocationInfo?.Location ?? _location;
                }
            }
        }

        /// <inheritdoc />
        public IIconDefinition Icon
        {
            get
            {
                lock (Lock)
                {
                    // Falls back to the default icon both when there is no pipeline info and when
                    // its icon is null.
                    return _pipelineLocationInfo?.IconDefinition ?? CadUnitExtensions.DefaultIcon;
                }
            }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> AreaKeys
        {
            get
            {
                lock (Lock)
                {
                    // Returns a fresh copy so callers can enumerate outside the lock, and an empty
                    // list rather than null before any area keys are known.
                    return _areaKeys?.ToList() ?? new List<string>();
                }
            }
        }

        /// <summary>
        /// Whether this unit is the current unit.
        /// </summary>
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
                // The change is recorded, then passed to the assigned incidents with the same
                // update context so their own changes are reported in that update.
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isCurrent != value)
                    {
                        _isCurrent = value;
                        updateContext.RecordChange();
                        _assignedIncidents.UpdateIsCurrentUnit(value, updateContext);
                    }
                });
            }
        }

        /// <inheritdoc />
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

        /// <inheritdoc />
        public IReadOnlyCollection<ICadUnitCapability> Capabilities
        {
            get
            {
                lock (Lock)
                {
                    return _capabilities.Values;
                }
            }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ICadUnitEquipment> Equipment
        {
            get
            {
                lock (Lock)
                {
                    return _equipments.Values;
                }
            }
        }

        /// <inheritdoc />
        public IReadOnlyCollection<ICadUnitPersonnel> Personnel
        {
            get
            {
                lock (Lock)
                {
                    return _personnel.Values;
                }
            }
        }

        /// <inheritdoc />
        public ICadUnitPeople People
        {
            get
            {
                lock (Lock)
                {
                    return _people;
                }
            }
        }

        /// <summary>If the unit is assigned with the current unit on any incident.</summary>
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
                // A public setter, unlike IsInMonitoredAreas; the populate methods still overwrite
                // the field from the assigned incidents on every DTO.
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

        /// <summary>If this unit is in one of the current user's monitored areas.</summary>
        public bool IsInMonitoredAreas
        {
            get
            {
                lock (Lock)
                {
                    return _isInMonitoredAreas;
                }
            }
            private set
            {
                // Written only from OnSessionChanged; the populate methods set the backing field
                // directly because they already run inside an update.
                UpdateAndFireIfChanged(updateContext =>
                {
                    if (_isInMonitoredAreas != value)
                    {
                        _isInMonitoredAreas = value;
                        updateContext.RecordChange();
                    }
                });
            }
        }

        /// <inheritdoc />
        protected override void PopulateFromDto(AnnotatedUnit annotatedUnitDetails, ICadUpdateContext updateContext)
        {
            // The detail record takes precedence when both are present; when neither is present
            // nothing is changed.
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
        /// A summary carries no description, capabilities, equipment or personnel, so these are
        /// cleared instead of keeping values left by an earlier detail record.
        /// </summary>
        private void PopulateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
        {
            _agencyKey = summaryDto.AgencyKey;
            _callSign = summaryDto.UnitHandle?.CallSign;
            _status = CodedValueSource.GetUnitStatus(summaryDto.StatusKey);
            _statusCategory = CodedValueSource.GetUnitStatusCategory(summaryDto.StatusCategoryKey);
            _areaKeys = summaryDto.JurisdictionalAssignment?.AreaKeys?.ToList();
            // Any single monitored key is enough: with keys A and B and a session monitoring only
            // B, the result is true; with no area keys it is false.
            _isInMonitoredAreas = _areaKeys?.Any(_currentSession.IsInMonitorAreas) ?? false;
            // The agency code comes from the trusted agencies table, looked up by the same key
            // stored in _agencyKey.
            _agency = CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(summaryDto.AgencyKey);
            _nextStatus = CodedValueSource.GetCategorizedUnitStatus(summaryDto.NextStatusKey);
            _whenStatusDeclared = summaryDto.WhenStatusDeclared;
            _lastUnitComment = summaryDto.LastUnitComment?.Comment;
            _location = summaryDto.CurrentLocation.ToGeoCoordinate();
            _description = null;

            _capabilities.Clear(updateContext);
            _equipments.Clear(updateContext);
            _personnel.Clear(updateContext);
            // Assigned incidents must be updated first, because the next line derives the flag
            // from them.
            _assignedIncidents.UpdateFromSummary(summaryDto, updateContext);
            _isAssignedWithCurrent = _assignedIncidents.IsAssignedWithCurrent();
        }

        /// <summary>
        /// Same field mapping as the summary path, plus description and the child collections,
        /// which are merged from the detail DTOs instead of cleared.
        /// </summary>
        private void PopulateFromDetails(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
        {
            _agencyKey = detailsDto.AgencyKey;
            _callSign = detailsDto.CallSign;
            _status = CodedValueSource.GetUnitStatus(detailsDto.StatusKey);
            _statusCategory = CodedValueSource.GetUnitStatusCategory(detailsDto.StatusCategoryKey);
            _nextStatus = CodedValueSource.GetCategorizedUnitStatus(detailsDto.NextStatusKey);
            _areaKeys = detailsDto.JurisdictionalAssignment?.AreaKeys?.ToList();
            _isInMonitoredAreas = _areaKeys?.Any(_currentSession.IsInMonitorAreas) ?? false;
            _agency = CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(detailsDto.AgencyKey);

            _whenStatusDeclared = detailsDto.WhenStatusDeclared;
            _lastUnitComment = detailsDto.LastUnitComment?.Comment;
            _location = detailsDto.CurrentLocation.ToGeoCoordinate();

            _description = detailsDto.UnitDescription;

            _capabilities.UpdateFromDtos(detailsDto.Capabilities, updateContext);
            _equipments.UpdateFromDtos(detailsDto.Equipment, updateContext);
            _personnel.UpdateFromDtos(detailsDto.AssignedPersonnel, updateContext);
            _assignedIncidents.UpdateFromDetails(detailsDto, updateContext);

            // Recomputed after UpdateFromDetails so it reflects the new assignments.
            _isAssignedWithCurrent = _assignedIncidents.IsAssignedWithCurrent();
        }

        /// <inheritdoc />
        public void UpdateFromUnitLocations(ICadUnitLocations locations)
        {
            bool locationUpdated;

            lock (Lock)
            {
                // SetValueUnsafe reports whether the value changed; a null locations argument
                // clears the pipeline info so Location and Icon fall back to the DTO values.
                locationUpdated = SetValueUnsafe(ref _pipelineLocationInfo, locations?.LocationInfo);
            }

            // People are updated outside the lock, and receive null when locations is null.
            _people.Update(locations?.People);

            // The event is raised only on a real change and after the lock has been released.
            if (locationUpdated)
            {
                LocationUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public bool ContainsText(string textFilter)
        {
            lock (Lock)
            {
                // Matches on call sign or status code text, otherwise on any text the assigned
                // incidents match.
                return FilterUtil.ContainsAnyFilterText(textFilter, _callSign, _status?.Code1)
                       || _assignedIncidents.ContainsText(textFilter);
            }
        }

        #region Pipeline overrides

        /// <inheritdoc />
        protected override bool BelongsToCurrentUnitUnsafe()
        {
            // A unit belongs to the current unit only when it is itself the current unit.
            return _isCurrent;
        }

        /// <inheritdoc />
        protected override bool SummaryPresentUnsafe(AnnotatedUnit dto)
        {
            // Null-safe at every level, so a missing DTO or data block counts as no summary.
            return dto?.Dto?.Data?.UnitSummary != null;
        }

        /// <inheritdoc />
        protected override bool DetailsPresentUnsafe(AnnotatedUnit dto)
        {
            return dto?.Dto?.Data?.UnitDetail != null;
        }

        /// <inheritdoc />
        protected override void RemoveSummaryFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
        {
            // Only Dto is guarded; Data is dereferenced without a check.
            if (dto.Dto != null)
            {
                dto.Dto.Data.UnitSummary = null;
            }
        }

        /// <inheritdoc />
        protected override void RemoveDetailsFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
        {
            if (dto.Dto != null)
            {
                dto.Dto.Data.UnitDetail = null;
            }
        }

        /// <inheritdoc/>
        protected override void FireContentsChanged(ICadUpdateContext updateContext)
        {
            base.FireContentsChanged(updateContext);
            // Any contents change also queues LocationUpdated to fire after the update, so
            // location listeners hear of DTO location changes as well as pipeline ones.
            updateContext.FireEventPostUpdate(LocationUpdated, this);
        }

        private void OnSessionChanged(object sender, EventArgs e)
        {
            // Uses the AreaKeys getter for a locked copy, then the private setter, which fires a
            // change only if membership flips.
            IsInMonitoredAreas = AreaKeys?.Any(_currentSession.IsInMonitorAreas) ?? false;
        }

        /// <inheritdoc />
        protected override void Depopulate(ICadUpdateContext updateContext)
        {
            // Stops session callbacks; call sign, agency, location, area keys and pipeline info
            // are left as they were, while status fields, description and all child collections
            // are cleared.
            _currentSession.SessionChanged -= OnSessionChanged;
            _status = null;
            _statusCategory = null;
            _whenStatusDeclared = null;
            _description = null;

            _capabilities.Clear(updateContext);
            _equipments.Clear(updateContext);
            _personnel.Clear(updateContext);
            _assignedIncidents.Depopulate(updateContext);
        }

        #endregion // Pipeline overrides

        /// <inheritdoc />
        public event EventHandler LocationUpdated;
    }
}

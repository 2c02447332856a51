/*
 * Live model of one response unit, filled from streamed unit DTOs that carry either full details
 * or only a summary. The base class calls PopulateFromDto or Depopulate with an update context;
 * changes are recorded on that context, and events are queued on it to fire after the update.
 * Scalar fields are read under Lock. Capabilities, equipment, personnel and assigned incidents
 * live in child collections that are updated with the same context. A separate location pipeline
 * can override the DTO location and icon through UpdateFromUnitLocations.
 */
using System.ComponentModel;
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnit : CadSummarisedEntityBase<string, AnnotatedUnit>, ICadUnitInternal
{
    /// <summary>
    /// Child collections are created once in the constructor and never replaced afterwards;
    /// populate and depopulate only clear or refill them.
    /// </summary>
    private readonly CadUnitAssignedIncidents _assignedIncidents;
    private readonly CadUnitCapabilities _capabilities;
    private readonly CadUnitEquipments _equipments;
    private readonly CadUnitPersonnels _personnel;
    private string _callSign;
    private string _description;
    private string _agencyKey;
    /// <summary>
    /// Code lookups are wrapped in Lazy so the coded value source is queried only when a property
    /// is first read. Each populate replaces the Lazy with a new one bound to the incoming DTO's
    /// key.
    /// </summary>
    private Lazy<Code> _status;
    private Lazy<Code> _statusCategory;
    private Lazy<Code> _agency;
    private Lazy<ICategorizedUnitStatus> _nextStatus;
    private string _lastUnitComment;
    private DateTimeOffset? _whenStatusDeclared;
    private DateTimeOffset? _whenLastCommentSubmitted;
    /// <summary>
    /// _location comes from the unit DTO. _pipelineLocationInfo is set by UpdateFromUnitLocations
    /// and takes priority over it in Location and Icon.
    /// </summary>
    private GeoCoordinate? _location;
    private ILocationInfo _pipelineLocationInfo;
    private ICollection<string> _areaKeys;
    private bool _isAssignedWithCurrent;
    private string _vehicle;
    private bool _isCurrent;

    public event EventHandler LocationUpdated;

    /// <summary>
    /// Child collections get this unit as their root; capabilities and personnel also receive the
    /// coded value source for their own lookups.
    /// </summary>
    public CadUnit(string key, ICadContextInternal context)
        : base(key, context)
    {
        _assignedIncidents = new CadUnitAssignedIncidents(this, context);
        _capabilities = new CadUnitCapabilities(this, context.CodedValueSource);
        _equipments = new CadUnitEquipments(this);
        _personnel = new CadUnitPersonnels(this, context.CodedValueSource);
    }

    public string UnitId => Key;

    public override object SubscriptionKey => Key;

    /// <summary>
    /// Each getter takes Lock, so reads are serialized with writers that hold the same lock.
    /// </summary>
    public string CallSign
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _callSign;
            }
        }
    }

    public string Description
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _description;
            }
        }
    }

    public Code StatusCategory
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Reading Value runs the deferred lookup on first access. The result is null when
                // the unit was depopulated or never populated.
                return _statusCategory?.Value;
            }
        }
    }

    public ICategorizedUnitStatus NextStatus
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _nextStatus?.Value;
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

    public string LastUnitComment
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _lastUnitComment;
            }
        }
    }

    public DateTimeOffset? WhenLastCommentSubmitted
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _whenLastCommentSubmitted;
            }
        }
    }

    public string Vehicle
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _vehicle;
            }
        }
    }

    public string AgencyKey
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _agencyKey;
            }
        }
    }

    public GeoCoordinate? Location
    {
        get
        {
            using (Lock.EnterScope())
            {
                // The pipeline position wins when present. For example, if the pipeline reports a
                // position, the DTO's CurrentLocation is ignored; once UpdateFromUnitLocations
                // clears the pipeline info, the DTO location is shown again.
                return _pipelineLocationInfo?.Location ?? _location;
            }
        }
    }

    public IIconDefinition Icon
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Without pipeline info the unit uses the shared default icon.
                return _pipelineLocationInfo?.IconDefinition ?? CadUnitExtensions.DefaultIcon;
            }
        }
    }

    public IReadOnlyCollection<string> AreaKeys
    {
        get
        {
            using (Lock.EnterScope())
            {
                // Returns a new copy, so callers never hold the field itself. When the DTO had no
                // area keys, the result is an empty list rather than null.
                return _areaKeys?.ToList() ?? new List<string>();
            }
        }
    }

    public bool IsCurrent
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _isCurrent;
            }
        }
        set
        {
            // The lambda runs inside an update. RecordChange is called only when the value really
            // changes, so setting the same value raises nothing. The new flag is also pushed to
            // the assigned incidents within the same context, so their changes belong to this
            // update.
            UpdateAndFireIfChanged(
                updateContext =>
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

    public ICadUnitAssignedIncidents AssignedIncidents
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _assignedIncidents;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitCapability> Capabilities
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _capabilities?.Values;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitEquipment> Equipment
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _equipments?.Values;
            }
        }
    }

    public IReadOnlyCollection<ICadUnitPersonnel> Personnel
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _personnel?.Values;
            }
        }
    }

    public bool IsAssignedWithCurrent
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _isAssignedWithCurrent;
            }
        }
        set
        {
            UpdateAndFireIfChanged(
                updateContext =>
                {
                    // Same rule as IsCurrent: an unchanged value records no change and fires
                    // nothing.
                    if (_isAssignedWithCurrent != value)
                    {
                        _isAssignedWithCurrent = value;
                        updateContext.RecordChange();
                    }
                });
        }
    }

    protected override void PopulateFromDto(AnnotatedUnit annotatedUnitDetails, ICadUpdateContext updateContext)
    {
        // Details take priority over a summary when both are present. When neither is present, no
        // field is touched.
        if (annotatedUnitDetails.Dto.Data.UnitDetail is not null)
        {
            PopulateFromDetails(annotatedUnitDetails.Dto.Data.UnitDetail, updateContext);
        }
        else if (annotatedUnitDetails.Dto.Data.UnitSummary is not null)
        {
            PopulateFromSummary(annotatedUnitDetails.Dto.Data.UnitSummary, updateContext);
        }
    }

    /// <summary>
    /// A summary carries no description, vehicle, capabilities, equipment or personnel. These are
    /// nulled or cleared here, so values from an earlier detail update do not survive.
    /// </summary>
    private void PopulateFromSummary(UnitSummary summaryDto, ICadUpdateContext updateContext)
    {
        _agencyKey = summaryDto.AgencyKey;
        _callSign = summaryDto.UnitHandle?.CallSign;
        // The lambdas capture summaryDto, so later reads resolve the keys of this DTO rather than
        // of a newer one.
        _status = new Lazy<Code>(() => CodedValueSource.GetUnitStatus(summaryDto.StatusKey));
        _statusCategory = new Lazy<Code>(() => CodedValueSource.GetUnitStatusCategory(summaryDto.StatusCategoryKey));
        _areaKeys = summaryDto.JurisdictionalAssignment?.AreaKeys?.ToList();
        // Yields null when the trusted agencies table is unavailable, instead of attempting the
        // code lookup.
        _agency = new Lazy<Code>(() => CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeWithLoadingFallbacks(summaryDto.AgencyKey));
        _nextStatus = new Lazy<ICategorizedUnitStatus>(() => CodedValueSource.GetCategorizedUnitStatus(summaryDto.NextStatusKey));
        _whenStatusDeclared = summaryDto.WhenStatusDeclared;
        _lastUnitComment = summaryDto.LastUnitComment?.Comment;
        _whenLastCommentSubmitted = summaryDto.LastUnitComment?.WhenCommentSubmitted;
        _location = summaryDto.CurrentLocation.ToGeoCoordinate();
        _description = null;
        _vehicle = null;

        _capabilities.Clear(updateContext);
        _equipments.Clear(updateContext);
        _personnel.Clear(updateContext);

        // Assigned incidents are refreshed last, after the unit's own fields are set.
        _assignedIncidents.UpdateFromSummary(summaryDto, updateContext);
    }

    /// <summary>
    /// Unlike the summary path, this sets description and vehicle and merges the child collections
    /// from the DTO's lists instead of clearing them.
    /// </summary>
    private void PopulateFromDetails(Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Unit detailsDto, ICadUpdateContext updateContext)
    {
        _agencyKey = detailsDto.AgencyKey;
        _callSign = detailsDto.CallSign;
        _status = new Lazy<Code>(() => CodedValueSource.GetUnitStatus(detailsDto.StatusKey));
        _statusCategory = new Lazy<Code>(() => CodedValueSource.GetUnitStatusCategory(detailsDto.StatusCategoryKey));
        _nextStatus = new Lazy<ICategorizedUnitStatus>(() => CodedValueSource.GetCategorizedUnitStatus(detailsDto.NextStatusKey));
        _areaKeys = detailsDto.JurisdictionalAssignment?.AreaKeys?.ToList();
        _agency = new Lazy<Code>(() => CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeWithLoadingFallbacks(detailsDto.AgencyKey));
        _whenStatusDeclared = detailsDto.WhenStatusDeclared;
        _lastUnitComment = detailsDto.LastUnitComment?.Comment;
        _whenLastCommentSubmitted = detailsDto.LastUnitComment?.WhenCommentSubmitted;
        _location = detailsDto.CurrentLocation.ToGeoCoordinate();
        _description = detailsDto.UnitDescription;
        _vehicle = detailsDto.FleetAssignment?.VehicleAlias;

        _capabilities.UpdateFromDtos(detailsDto.Capabilities, updateContext);
        _equipments.UpdateFromDtos(detailsDto.Equipment, updateContext);
        _personnel.UpdateFromDtos(detailsDto.AssignedPersonnel, updateContext);

        _assignedIncidents.UpdateFromDetails(detailsDto, updateContext);
    }

    /// <summary>
    /// Only the pipeline info is written here, and the DTO location is kept so Location can fall
    /// back to it. A null locations argument clears the pipeline info.
    /// </summary>
    public void UpdateFromUnitLocations(ICadUnitLocations locations)
    {
        bool fireLocationChanged;

        using (Lock.EnterScope())
        {
            fireLocationChanged = SetValueUnsafe(ref _pipelineLocationInfo, locations?.LocationInfo);
        }

        // The event is raised after the lock is released, so handlers that read Location or Icon
        // do not run while the lock is held.
        if (fireLocationChanged)
        {
            LocationUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Matches on call sign, status code, agency code or last comment, and otherwise on any
    /// assigned incident. Reading the Lazy values here triggers their lookups. The whole check
    /// holds Lock.
    /// </summary>
    public bool ContainsText(string textFilter)
    {
        using var _ = Lock.EnterScope();

        return FilterUtil.ContainsAnyFilterText(textFilter, _callSign, _status?.Value?.Code1, _agency?.Value?.Code1, _lastUnitComment)
            || _assignedIncidents.ContainsText(textFilter);
    }

    protected override bool BelongsToCurrentUnitUnsafe()
    {
        // Reads the field directly without taking Lock.
        return _isCurrent;
    }

    protected override bool SummaryPresentUnsafe(AnnotatedUnit dto)
    {
        // Tolerates null at every level and reports false when anything is missing.
        return dto?.Dto?.Data?.UnitSummary is not null;
    }

    protected override bool DetailsPresentUnsafe(AnnotatedUnit dto)
    {
        return dto?.Dto?.Data?.UnitDetail is not null;
    }

    protected override void RemoveSummaryFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
    {
        // Clears only the summary part and keeps any details in the same DTO. A DTO whose inner
        // Dto is null is left unchanged.
        if (dto.Dto is not null)
        {
            dto.Dto.Data.UnitSummary = null;
        }
    }

    protected override void RemoveDetailsFromDtoUnsafe(AnnotatedUnit dto, ICadUpdateContext updateContext)
    {
        if (dto.Dto is not null)
        {
            dto.Dto.Data.UnitDetail = null;
        }
    }

    protected override void FireContentsChanged(ICadUpdateContext updateContext)
    {
        // LocationUpdated is also queued after every content update, because the DTO's
        // CurrentLocation may have changed.
        base.FireContentsChanged(updateContext);

        updateContext.FireEventPostUpdate(LocationUpdated, this);
    }

    protected override void Depopulate(ICadUpdateContext updateContext)
    {
        // Only status, status category, declaration time, description and the child data are
        // cleared. Call sign, agency, next status, comment, area keys and location keep their last
        // values.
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

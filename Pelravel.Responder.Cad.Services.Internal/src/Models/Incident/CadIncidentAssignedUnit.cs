/*
 * Models one unit's assignment to an incident. It can be built from a unit handle, a primary-unit
 * record or a full unit feed, and each of these ends in one private Update that overwrites every
 * field and rebuilds the lazy code lookups. When a unit id is known, the constructor takes a
 * reference to the shared unit entity and subscribes to its change event, so entity changes
 * surface here as ReferenceContentChanged and ContentChanged. RemoveReference must be called when
 * the assignment is dropped.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentAssignedUnit : BaseIncidentSubModel, ICadIncidentAssignedUnit, IFilterable
{
    private readonly ICadContextInternal _context;
    private readonly ICadEntityReference<CadUnit> _unitReference;
    private readonly CadUnit _unit;

    private string _callSign;
    private DateTimeOffset? _whenStatusDeclared;
    private bool _isPrimary;
    /// <summary>
    /// Resolved on the first read of Status. It is null when the last update carried no status key.
    /// </summary>
    private Lazy<Code> _status;
    private Lazy<Code> _statusCategory;

    private string _agencyKey;
    private string _agencyAlias;
    private Lazy<Code> _agency;

    #region Events

    public event EventHandler ReferenceContentChanged;
    public event EventHandler ContentChanged;

    #endregion

    //Used to create CadIncidentAssignedUnit from a IncidentSummary Update
    public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitHandle_2 handle, ICadContextInternal context, ICadUpdateContext updateContext) : this(parent, handle?.Key, context, updateContext)
    {
        // Runs after the private constructor, so the handle's call sign and agency replace the
        // unit id and entity agency that were seeded there.
        Update(handle, updateContext);
    }

    //Used to create CadIncidentAssignedUnit from a IncidentSummary Update
    public CadIncidentAssignedUnit(ICadIncidentInternal parent, PrimaryUnit primaryUnit, ICadContextInternal context, ICadUpdateContext updateContext) : this(parent, primaryUnit?.Unithandle, context, updateContext)
    {
        Update(primaryUnit, updateContext);
    }

    //Used to create CadIncidentAssignedUnit from a DispatchableIncident Update
    public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitFeed feed, ICadContextInternal context, ICadUpdateContext updateContext) : this(parent, feed?.Key, context, updateContext)
    {
        Update(feed, updateContext);
    }

    /// <summary>
    /// Every public constructor passes through here with the key from its feed. A null key leaves
    /// no unit reference, so Unit stays null and the entity work in SetIsAssignedWithCurrent and
    /// RemoveReference is skipped.
    /// </summary>
    private CadIncidentAssignedUnit(ICadIncidentInternal parent, string unitId, ICadContextInternal context, ICadUpdateContext updateContext) : base(parent)
    {
        _context = context;

        if (unitId != null)
        {
            _unitReference = context.ModelReferenceService.GetUnitReference(unitId);
            _unit = _unitReference.Entity;

            _unit.EntityContentsChanged += OnEntityContentsChanged;

            // Seeds the fields from the entity, using the unit id as a provisional call sign. The
            // calling constructor's Update then overwrites all of them, including the declared
            // time.
            Update(updateContext, unitId, _unit.AgencyKey, null, _unit.WhenStatusDeclared);
        }
    }

    public ICadUnit Unit => _unit;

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

    public string AgencyAlias
    {
        get
        {
            lock (Lock)
            {
                return _agencyAlias;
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

    public bool IsPrimary
    {
        get
        {
            lock (Lock)
            {
                return _isPrimary;
            }
        }
    }

    public Code Status
    {
        get
        {
            lock (Lock)
            {
                return _status?.Value;
            }
        }
    }

    public Code StatusCategory
    {
        get
        {
            lock (Lock)
            {
                return _statusCategory?.Value;
            }
        }
    }

    public Code Agency
    {
        get
        {
            lock (Lock)
            {
                return _agency?.Value;
            }
        }
    }

    public void Update(PrimaryUnit primaryUnit, ICadUpdateContext updateContext)
    {
        // A primary-unit record carries no status or declared time, so this clears both and sets
        // IsPrimary true.
        Update(updateContext, primaryUnit?.Unithandle.CallSign, primaryUnit?.Unithandle.AgencyKey, primaryUnit?.Unithandle.AgencyAlias, null, true);
    }

    public void Update(UnitHandle_2 handle, ICadUpdateContext updateContext)
    {
        // Sets IsPrimary false and clears status and declared time, since a handle carries
        // neither.
        Update(updateContext, handle?.CallSign, handle?.AgencyKey, handle?.AgencyAlias);
    }

    public void Update(UnitFeed feed, ICadUpdateContext updateContext, bool isPrimary = false)
    {
        Update(updateContext, feed?.CallSign, feed?.AgencyKey, feed?.AgencyAlias, feed?.WhenStatusDeclared, isPrimary, feed?.StatusKey, feed?.StatusCategoryKey);
    }

    /// <summary>
    /// Replaces every field and does not merge. Any argument left at its default wipes the earlier
    /// value; for example, a handle update after a feed update leaves Status null.
    /// </summary>
    private void Update(ICadUpdateContext updateContext, string callSign, string agencyKey, string agencyAlias = null,
                        DateTimeOffset? whenStatusDeclared = null, bool isPrimary = false, string statusKey = null, string statusCategoryKey = null)
    {
        _callSign = callSign;
        _whenStatusDeclared = whenStatusDeclared;
        _isPrimary = isPrimary;

        // Lookups wait for the first read of Status or StatusCategory. A null key makes the
        // property return null.
        _status = statusKey == null ? null : new Lazy<Code>(() => _context.CodedValueSource.GetUnitStatus(statusKey));
        _statusCategory = statusCategoryKey == null ? null : new Lazy<Code>(() => _context.CodedValueSource.GetUnitStatusCategory(statusCategoryKey));

        _agencyKey = agencyKey;
        _agencyAlias = agencyAlias;
        // The agency is looked up by key when present, and by alias only when the key is null.
        // With both null, Agency returns null.
        var agencyLookup = agencyKey ?? agencyAlias;
        _agency = agencyLookup == null
            ? null
            : new Lazy<Code>(() => _context.CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(agencyLookup));

        // Handed to the update context rather than invoked here, unlike OnEntityContentsChanged,
        // which raises both events directly.
        updateContext.FireEventPostUpdate(ContentChanged, this);
    }

    public void SetIsAssignedWithCurrent(bool isAssignedWithCurrent, ICadUpdateContext updateContext)
    {
        if (_unit != null)
        {
            // The entity flag is set through the update context rather than at once. With no unit
            // entity, nothing happens.
            updateContext.RunActionPostUpdate(() =>
            {
                _unit.IsAssignedWithCurrent = isAssignedWithCurrent;
            });
        }
    }

    private void OnEntityContentsChanged(object sender, EventArgs e)
    {
        // The owning collection listens to ReferenceContentChanged and re-raises it as
        // UnitStatusChanged.
        ReferenceContentChanged?.Invoke(this, EventArgs.Empty);
        ContentChanged?.Invoke(this, EventArgs.Empty);
    }

    public void RemoveReference()
    {
        _unitReference?.RemoveReference();

        if (_unit != null)
        {
            // Without this, the shared entity would keep calling into an assignment that has been
            // dropped.
            _unit.EntityContentsChanged -= OnEntityContentsChanged;
        }
    }

    public bool ContainsText(string textFilter)
    {
        lock (Lock)
        {
            // Matches on the call sign only, not on agency or status.
            return _callSign.ContainsFilterText(textFilter);
        }
    }
}

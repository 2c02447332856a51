/*
 * Represents one unit assigned to a CAD incident. It can be built from a unit handle, a
 * primary-unit record or a unit feed, and all three paths go through one private Update. That
 * Update overwrites every field, resolves status, status category and agency codes through the
 * context's coded value source, and hands ContentChanged to the update context. When a unit id is
 * known, the object holds a unit reference and relays that entity's change events until
 * RemoveReference is called. Property getters read under the inherited Lock.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using static Pelravel.Responder.Cad.Services.Internal.Services.ICadContextInternal;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentAssignedUnit : BaseIncidentSubModel, ICadIncidentAssignedUnit, IFilterable
{
    private readonly ICadContextInternal _context;
    private readonly ICadEntityReference<CadUnit> _unitReference;
    private readonly CadUnit _unit;

    private string _callSign;
    private DateTimeOffset? _whenStatusDeclared;
    private bool _isPrimary;
    private Code _status;
    private Code _statusCategory;
    private string _agencyKey;
    private string _agencyAlias;
    private Code _agency;

    /// <summary>
    /// Raised only from OnEntityContentsChanged, so it signals changes to the referenced unit
    /// entity, not to this record's own fields.
    /// </summary>
    private event EventHandler _referenceContentChanged;
    public event EventHandler ReferenceContentChanged
    {
        add { _referenceContentChanged += value; }
        remove { _referenceContentChanged -= value; }
    }

    /// <summary>
    /// Raised after every Update through the update context, and directly when the referenced unit
    /// entity changes.
    /// </summary>
    private event EventHandler _contentChanged;
    public event EventHandler ContentChanged
    {
        add { _contentChanged += value; }
        remove { _contentChanged -= value; }
    }

    /// <summary>
    /// The private constructor seeds fields from the unit entity, then Update(handle) replaces
    /// them; this overload passes no declared time, so WhenStatusDeclared ends up null.
    /// </summary>
    public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitHandle_2 handle, ICadContextInternal context,
        ICadUpdateContext updateContext) : this(parent, handle?.Key, context, updateContext)
    {
        Update(handle, updateContext);
    }

    public CadIncidentAssignedUnit(ICadIncidentInternal parent, PrimaryUnit primaryUnit, ICadContextInternal context,
        ICadUpdateContext updateContext) : this(parent, primaryUnit?.Unithandle, context, updateContext)
    {
        Update(primaryUnit, updateContext);
    }

    public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitFeed feed, ICadContextInternal context,
        ICadUpdateContext updateContext) : this(parent, feed?.Key, context, updateContext)
    {
        Update(feed, updateContext);
    }

    /// <summary>
    /// With a null unitId no reference is taken, Unit stays null and RemoveReference does nothing.
    /// </summary>
    private CadIncidentAssignedUnit(ICadIncidentInternal parent, string unitId, ICadContextInternal context,
        ICadUpdateContext updateContext) : base(parent)
    {
        _context = context;
        if (unitId != null)
        {
            _unitReference = context.ModelReferenceService.GetUnitReference(unitId);
            _unit = _unitReference.Entity;
            _unit.EntityContentsChanged += OnEntityContentsChanged;
            // The seed uses the unit id as the call sign and takes agency key and declared time
            // from the entity; the public constructors overwrite this right after.
            Update(updateContext, unitId, _unit.AgencyKey, null, _unit.WhenStatusDeclared);
        }
    }

    public ICadUnit Unit => _unit;

    public string CallSign
    {
        get
        {
            lock(Lock)
                return _callSign;
        }
    }

    public string AgencyKey
    {
        get
        {
            lock(Lock)
                return _agencyKey;
        }
    }

    public string AgencyAlias
    {
        get
        {
            lock(Lock)
                return _agencyAlias;
        }
    }

    public DateTimeOffset? WhenStatusDeclared
    {
        get
        {
            lock(Lock)
                return _whenStatusDeclared;
        }
    }

    public bool IsPrimary
    {
        get
        {
            lock(Lock)
                return _isPrimary;
        }
    }

    public Code Status
    {
        get
        {
            lock (Lock)
                return _status;
        }
    }

    public Code StatusCategory
    {
        get
        {
            lock (Lock)
                return _statusCategory;
        }
    }

    public Code Agency
    {
        get
        {
            lock (Lock)
                return _agency;
        }
    }

    public void Update(PrimaryUnit primaryUnit, ICadUpdateContext updateContext)
    {
        // The null-conditional short-circuits the whole chain when primaryUnit is null. This
        // overload always sets IsPrimary to true but passes no status, so Status and
        // StatusCategory become null.
        Update(updateContext, primaryUnit?.Unithandle.CallSign, primaryUnit?.Unithandle.AgencyKey, primaryUnit?.Unithandle.AgencyAlias, isPrimary: true);
    }

    public void Update(UnitHandle_2 handle, ICadUpdateContext updateContext)
    {
        Update(updateContext, handle?.CallSign, handle?.AgencyKey, handle?.AgencyAlias);
    }

    /// <summary>
    /// The primary flag is cleared unless the caller passes true.
    /// </summary>
    public void Update(UnitFeed feed, ICadUpdateContext updateContext, bool isPrimary = false)
    {
        Update(updateContext, feed?.CallSign, feed?.AgencyKey, feed?.AgencyAlias, feed?.WhenStatusDeclared, isPrimary, feed?.StatusKey, feed?.StatusCategoryKey);
    }

    /// <summary>
    /// Replaces all state: any argument left at its default resets its field to null or false
    /// rather than keeping the earlier value.
    /// </summary>
    private void Update(ICadUpdateContext updateContext, string callSign, string agencyKey, string agencyAlias = null, DateTimeOffset? whenStatusDeclared = null,
        bool isPrimary = false, string statusKey = null, string statusCategoryKey = null)
    {
        _callSign = callSign;
        _whenStatusDeclared = whenStatusDeclared;
        _isPrimary = isPrimary;
        _status = statusKey == null ? null : _context.CodedValueSource.GetUnitStatus(statusKey);
        _statusCategory = statusCategoryKey == null ? null : _context.CodedValueSource.GetUnitStatusCategory(statusCategoryKey);
        _agencyKey = agencyKey;
        _agencyAlias = agencyAlias;
        // The agency code is looked up by key, or by alias when the key is null; in that case
        // AgencyKey stays null while Agency still resolves from the alias.
        _agency = (agencyKey ?? agencyAlias) == null ? null : _context.CodedValueSource.GetTrustedAgenciesCodeTable().GetCodeWithLoadingFallbacks(agencyKey ?? agencyAlias);
        // The event goes through the update context rather than being invoked here, which leaves
        // it to the context to decide when handlers run.
        updateContext.FireEventPostUpdate(_contentChanged, this);
    }
    
    /// <summary>
    /// Fires both events at once and without an update context, because the change came from the
    /// shared unit entity.
    /// </summary>
    private void OnEntityContentsChanged(object sender, EventArgs e)
    {
        _referenceContentChanged?.Invoke(this, EventArgs.Empty);
        _contentChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Releases the shared reference and unsubscribes from the entity so it no longer calls back
    /// into this object; both steps tolerate a null unit.
    /// </summary>
    public void RemoveReference()
    {
        _unitReference?.RemoveReference();
        if (_unit != null)
            _unit.EntityContentsChanged -= OnEntityContentsChanged;
    }

    /// <summary>
    /// Only the call sign is matched; agency, alias and status are not searched.
    /// </summary>
    public bool ContainsText(string textFilter)
    {
        lock (Lock)
            return FilterUtil.ContainsFilterText(_callSign, textFilter);
    }
}

/*
 * Represents one unit assigned to an incident. It is built from one of three feed shapes: a unit
 * handle, a primary-unit record or a full unit feed. All three funnel into one private Update that
 * overwrites every field. When a unit id is known, the object holds a reference to the shared unit
 * entity and relays that entity's change events as its own. Status, status category and agency are
 * resolved from coded value tables lazily, on the first read after each update. RemoveReference
 * must be called when the assignment is dropped, so that the entity reference is released and the
 * handler is detached.
 */
using System;
using System.Threading;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
public class CadIncidentAssignedUnit : BaseIncidentSubModel, ICadIncidentAssignedUnit, IFilterable
{
	#region Member Variables

	private readonly ICadContextInternal _context;
	/// <summary>
	/// Null when the constructor got no unit id. Then Unit is null, and SetIsAssignedWithCurrent
	/// and RemoveReference do nothing for the entity.
	/// </summary>
	private readonly ICadEntityReference<CadUnit> _unitReference;
	private readonly CadUnit _unit;

	private string _callSign;
	private DateTimeOffset? _whenStatusDeclared;
	private bool _isPrimary;
	/// <summary>
	/// Each Lazy is replaced on every update, so a code looked up for an older key is never
	/// returned after the key changes. Null means no key was supplied.
	/// </summary>
	private Lazy<Code> _status;
	private Lazy<Code> _statusCategory;
	private string _agencyKey;
	private string _agencyAlias;
	private Lazy<Code> _agency;

	#endregion

	#region Events

	public event EventHandler ReferenceContentChanged;

	public event EventHandler ContentChanged;

	#endregion

	#region Constructors

	/// <summary>
	/// The handle's Key is the unit id used for the entity reference. The handle's own fields then
	/// overwrite what the private constructor seeded.
	/// </summary>
	public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitHandle_2 handle, ICadContextInternal context, ICadUpdateContext updateContext)
		: this(parent, handle?.Key, context, updateContext)
	{
		this.Update(handle, updateContext);
	}

	public CadIncidentAssignedUnit(ICadIncidentInternal parent, PrimaryUnit primaryUnit, ICadContextInternal context, ICadUpdateContext updateContext)
		: this(parent, primaryUnit?.Unithandle, context, updateContext)
	{
		this.Update(primaryUnit, updateContext);
	}

	public CadIncidentAssignedUnit(ICadIncidentInternal parent, UnitFeed feed, ICadContextInternal context, ICadUpdateContext updateContext)
		: this(parent, feed?.Key, context, updateContext)
	{
		this.Update(feed, updateContext);
	}

	/// <summary>
	/// Seeds the call sign with the unit id, and the agency key and status time with the entity's
	/// values, so the object has values before the public constructor applies the feed. With a null
	/// id nothing is seeded and all fields stay null.
	/// </summary>
	private CadIncidentAssignedUnit(ICadIncidentInternal parent, string unitId, ICadContextInternal context, ICadUpdateContext updateContext)
		: base(parent)
	{
		_context = context;

		if (unitId != null)
		{
			_unitReference = context.ModelReferenceService.GetUnitReference(unitId);
			_unit = _unitReference.Entity;
			_unit.EntityContentsChanged += this.OnEntityContentsChanged;

			this.Update(
				updateContext,
				unitId,
				agencyKey: _unit.AgencyKey,
				whenStatusDeclared: _unit.WhenStatusDeclared);
		}
	}

	#endregion

	#region ICadIncidentAssignedUnit Implementation

	public ICadUnit Unit => _unit;

	public string CallSign
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _callSign;
			}
		}
	}

	public string AgencyKey
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _agencyKey;
			}
		}
	}

	public string AgencyAlias
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _agencyAlias;
			}
		}
	}

	public DateTimeOffset? WhenStatusDeclared
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _whenStatusDeclared;
			}
		}
	}

	public bool IsPrimary
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _isPrimary;
			}
		}
	}

	/// <summary>
	/// The first read runs the code-table lookup while holding Lock. Later reads return the cached
	/// value until the next update replaces the Lazy.
	/// </summary>
	public Code Status
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _status?.Value;
			}
		}
	}

	public Code StatusCategory
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _statusCategory?.Value;
			}
		}
	}

	public Code Agency
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _agency?.Value;
			}
		}
	}

	#endregion

	#region ICadAssignedUnit Implementation

	/// <summary>
	/// Always marks the unit primary and passes no status time or status keys, so a primary-unit
	/// update clears Status, StatusCategory and WhenStatusDeclared.
	/// </summary>
	public void Update(PrimaryUnit primaryUnit, ICadUpdateContext updateContext)
	{
		this.Update(updateContext, primaryUnit?.Unithandle.CallSign, primaryUnit?.Unithandle.AgencyKey, primaryUnit?.Unithandle.AgencyAlias, null, true);
	}

	/// <summary>
	/// Marks the unit not primary and clears all status data.
	/// </summary>
	public void Update(UnitHandle_2 handle, ICadUpdateContext updateContext)
	{
		this.Update(updateContext, handle?.CallSign, handle?.AgencyKey, handle?.AgencyAlias, null, false);
	}

	public void Update(UnitFeed feed, ICadUpdateContext updateContext, bool isPrimary = false)
	{
		this.Update(updateContext, feed?.CallSign, feed?.AgencyKey, feed?.AgencyAlias, feed?.WhenStatusDeclared, isPrimary, feed?.StatusKey, feed?.StatusCategoryKey);
	}

	/// <summary>
	/// Every field is overwritten, including with null, so whichever feed updates last decides all
	/// values. Nothing is merged with earlier data.
	/// </summary>
	private void Update(
		ICadUpdateContext updateContext,
		string callSign,
		string agencyKey,
		string agencyAlias = null,
		DateTimeOffset? whenStatusDeclared = null,
		bool isPrimary = false,
		string statusKey = null,
		string statusCategoryKey = null)
	{
		_callSign = callSign;
		_whenStatusDeclared = whenStatusDeclared;
		_isPrimary = isPrimary;

		_status = statusKey != null
			? new Lazy<Code>(() =>
			{
				return _context.CodedValueSource.GetUnitStatus(statusKey);
			})
			: null;

		_statusCategory = statusCategoryKey != null
			? new Lazy<Code>(() =>
			{
				return _context.CodedValueSource.GetUnitStatusCategory(statusCategoryKey);
			})
			: null;

		_agencyKey = agencyKey;
		_agencyAlias = agencyAlias;

		// The agency key wins over the alias. With the key null and the alias set, the alias is
		// looked up; with both null, Agency stays null.
		var agencyLookup = agencyKey ?? agencyAlias;
		_agency = agencyLookup != null
			? new Lazy<Code>(() =>
			{
				return _context.CodedValueSource.GetTrustedAgenciesCodeTable()?.GetCodeWithLoadingFallbacks(agencyLookup);
			})
			: null;

		// ContentChanged is handed to the update context instead of being raised here.
		updateContext.FireEventPostUpdate(this.ContentChanged, this);
	}

	/// <summary>
	/// Does nothing when there is no unit entity. Otherwise the flag on the shared unit is set
	/// through the update context's post-update action rather than immediately.
	/// </summary>
	public void SetIsAssignedWithCurrent(bool isAssignedWithCurrent, ICadUpdateContext updateContext)
	{
		if (_unit != null)
		{
			updateContext.RunActionPostUpdate(() =>
			{
				_unit.IsAssignedWithCurrent = isAssignedWithCurrent;
			});
		}
	}

	#endregion

	#region Event Handlers

	/// <summary>
	/// Raised directly, not through an update context. ReferenceContentChanged goes first, and the
	/// owning collection forwards it as UnitStatusChanged.
	/// </summary>
	private void OnEntityContentsChanged(object sender, EventArgs e)
	{
		this.ReferenceContentChanged?.Invoke(this, EventArgs.Empty);
		this.ContentChanged?.Invoke(this, EventArgs.Empty);
	}

	#endregion

	#region ICadAssignedUnitInternal Implementation

	/// <summary>
	/// Releases the entity reference and unsubscribes, so the shared unit stops raising events into
	/// this instance. Neither step touches an entity when no unit id was given.
	/// </summary>
	public void RemoveReference()
	{
		_unitReference?.RemoveReference();

		if (_unit != null)
		{
			_unit.EntityContentsChanged -= this.OnEntityContentsChanged;
		}
	}

	#endregion

	#region IFilterable Implementation

	/// <summary>
	/// Matches on the call sign only.
	/// </summary>
	public bool ContainsText(string textFilter)
	{
		using (this.Lock.EnterScope())
		{
			return _callSign.ContainsFilterText(textFilter);
		}
	}

	#endregion
}
}

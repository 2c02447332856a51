/*
 * Keeps the set of units assigned to one incident in step with dispatch data, keyed by call sign.
 * Both the summary feed and the detail feed are reduced to a list of call signs plus an updater
 * object that creates or refreshes a unit from that feed's records. UpdateAssignments then diffs
 * old keys against new ones; it removes, adds and refreshes units, settles the primary unit and
 * reports all three groups in one AssignmentsChanged event. Each held unit's entity changes are
 * forwarded as UnitStatusChanged, and the incident's current flag is pushed down to every assigned
 * unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident
{
public class CadIncidentAssignedUnits : BaseIncidentSubModel, ICadIncidentAssignedUnits, IFilterable
{
	#region Member Variables

	private readonly ICadContextInternal _context;
	/// <summary>
	/// Keyed by call sign, so a call sign appears at most once. The primary unit is stored here
	/// too.
	/// </summary>
	private readonly Dictionary<string, CadIncidentAssignedUnit> _assignedUnitMap;

	private ICadIncidentAssignedUnit _primaryUnit;
	/// <summary>
	/// Whether this is the current incident. New units inherit it, and removed units have it
	/// cleared.
	/// </summary>
	private bool _isCurrent;

	#endregion

	#region Events

	public event EventHandler<CadAssignmentChangeEventArgs> AssignmentsChanged;

	public event EventHandler UnitStatusChanged;

	#endregion

	#region Constructors

	public CadIncidentAssignedUnits(ICadContextInternal context, ICadIncidentInternal parent)
		: base(parent)
	{
		_context = context;
		_assignedUnitMap = new Dictionary<string, CadIncidentAssignedUnit>();
	}

	#endregion

	#region ICadIncidentAssignedUnits Implementation

	public ICadIncidentAssignedUnit PrimaryUnit
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _primaryUnit;
			}
		}
	}

	/// <summary>
	/// Returns a copy of the dictionary's value collection, taken under the lock.
	/// </summary>
	private IReadOnlyCollection<CadIncidentAssignedUnit> AssignedUnitsInternal
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _assignedUnitMap.Values.ToList();
			}
		}
	}

	public IReadOnlyCollection<ICadIncidentAssignedUnit> AssignedUnits => this.AssignedUnitsInternal;

	public bool HasAssignedUnits
	{
		get
		{
			using (this.Lock.EnterScope())
			{
				return _assignedUnitMap.Count > 0;
			}
		}
	}

	#endregion

	#region IFilterable Implementation

	/// <summary>
	/// Both references are taken under the lock, and the filter text is matched after the lock is
	/// released.
	/// </summary>
	public bool ContainsText(string textFilter)
	{
		ICadIncidentAssignedUnit primaryUnit;
		IReadOnlyCollection<ICadIncidentAssignedUnit> assignedUnits;

		using (this.Lock.EnterScope())
		{
			primaryUnit = _primaryUnit;
			assignedUnits = _assignedUnitMap.Values.ToList();
		}

		return (primaryUnit?.ContainsText(textFilter) == true) || assignedUnits.ContainsAnyFilterText(textFilter);
	}

	#endregion

	#region ICadIncidentAssignedUnitsInternal Implementation

	public void UpdateFromSummary(IncidentSummary summaryDto, ICadUpdateContext updateContext)
	{
		// A missing list is treated as empty, so all held units are removed and only the primary,
		// if one is named, is put back.
		var units = summaryDto.AssignedUnits ?? new List<UnitHandle_2>();
		var unitCallSigns = units.Select(unit => unit.CallSign).ToList();

		var unitHandleUpdater = new UnitHandleUpdater(this.Incident, units, _context, updateContext);
		this.UpdateAssignments(primaryUnit =>
		{
			primaryUnit.Update(summaryDto.PrimaryUnit, updateContext);
		},
		() =>
		{
			return new CadIncidentAssignedUnit(this.Incident, summaryDto.PrimaryUnit, _context, updateContext);
		},
		unitCallSigns,
		unitHandleUpdater,
		summaryDto.PrimaryUnit?.Unithandle.CallSign,
		updateContext);
	}

	public void UpdateFromDetails(DispatchableIncident detailsDto, ICadUpdateContext updateContext)
	{
		var units = detailsDto.AssignedUnits ?? new List<UnitFeed>();
		var unitCallSigns = units.Select(unit => unit.CallSign).ToList();

		var unitFeedUpdater = new UnitFeedUpdater(this.Incident, units, _context, updateContext);
		// The primary is updated from PrimaryUnit with isPrimary true, after the updater has
		// already refreshed it as an ordinary unit.
		this.UpdateAssignments(primaryUnit =>
		{
			primaryUnit.Update(detailsDto.PrimaryUnit, updateContext, true);
		},
		() =>
		{
			return new CadIncidentAssignedUnit(this.Incident, detailsDto.PrimaryUnit, _context, updateContext);
		},
		unitCallSigns,
		unitFeedUpdater,
		detailsDto.PrimaryUnit?.CallSign,
		updateContext);
	}

	/// <summary>
	/// Only a real change is pushed to the units, so repeated calls with the same value do nothing.
	/// </summary>
	public void UpdateIsCurrentIncident(bool isCurrent, ICadUpdateContext updateContext)
	{
		if (_isCurrent != isCurrent)
		{
			_isCurrent = isCurrent;
			this.AssignedUnitsInternal.ForEach(a => a.SetIsAssignedWithCurrent(_isCurrent, updateContext));
		}
	}

	/// <summary>
	/// Each unit goes through RemoveUnitUnsafe. That detaches its handler, releases its entity
	/// reference and clears its current flag when set.
	/// </summary>
	public void Depopulate(ICadUpdateContext updateContext)
	{
		this.AssignedUnitsInternal.ForEach(x => this.RemoveUnitUnsafe(x.CallSign, updateContext));
		_primaryUnit = null;
	}

	#endregion

	#region Other

	/// <summary>
	/// Example: held {A, B} and new list {B, C} give removed A, added C and updated B. B is
	/// refreshed through the updater, and C is created by it.
	/// </summary>
	private void UpdateAssignments(
		Action<CadIncidentAssignedUnit> updatePrimaryUnit,
		Func<CadIncidentAssignedUnit> createPrimaryUnit,
		ICollection<string> newCallSigns,
		ICadAssignedUnitUpdater updater,
		string primaryUnitCallSign,
		ICadUpdateContext updateContext)
	{
		IReadOnlyCollection<string> oldCallSigns = _assignedUnitMap.Keys;

		// The ToList calls materialise the three sets before any removal or insertion, because
		// Keys is a live view of the map and would change under the later steps.
		var removedCallSigns = oldCallSigns.Except(newCallSigns).Where(callSign => callSign != primaryUnitCallSign).ToList();
		var addedCallSigns = newCallSigns.Except(oldCallSigns).ToList();
		var updatedCallSigns = oldCallSigns.Intersect(newCallSigns).ToList();

		// Select is lazy, so ToList is what actually performs the removals here, before any units
		// are added.
		IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> removedAssignedUnits = removedCallSigns.Select(callSign =>
		{
			return new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, this.RemoveUnitUnsafe(callSign, updateContext));
		}).ToList();

		IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> addedAssignedUnits = addedCallSigns.Select(callSign =>
		{
			return new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, this.AddNewUnitUnsafe(callSign, updater, updateContext));
		}).ToList();

		updatedCallSigns.ForEach(callSign =>
		{
			updater.UpdateAssignedUnit(_assignedUnitMap[callSign]);
		});

		IReadOnlyCollection<KeyValuePair<string, ICadIncidentAssignedUnit>> updatedAssignedUnits = updatedCallSigns.Select(callSign =>
		{
			return new KeyValuePair<string, ICadIncidentAssignedUnit>(callSign, _assignedUnitMap[callSign]);
		}).ToList();

		// This must run after the updater pass. The updater resets IsPrimary to false on every
		// listed unit, including the previous primary, and only then is the named unit marked
		// primary.
		if (primaryUnitCallSign != null)
		{
			// A primary whose call sign is not among the assigned units is created from the
			// primary record and put straight into the map, bypassing AddNewUnitUnsafe. It gets
			// the ReferenceContentChanged subscription and current flag here, and it is not listed
			// as added. While it stays primary it is kept rather than removed and created again.
			if (!_assignedUnitMap.TryGetValue(primaryUnitCallSign, out CadIncidentAssignedUnit primaryUnit))
			{
				primaryUnit = createPrimaryUnit();
				if (_isCurrent)
				{
					primaryUnit.SetIsAssignedWithCurrent(true, updateContext);
				}

				primaryUnit.ReferenceContentChanged += this.OnReferenceContentChanged;
				_assignedUnitMap[primaryUnitCallSign] = primaryUnit;
			}

			updatePrimaryUnit(primaryUnit);
			_primaryUnit = primaryUnit;
		}
		else
		{
			_primaryUnit = null;
		}

		// The event args carry call-sign/unit pairs for removed, added and refreshed units. A
		// change of primary is not listed separately.
		updateContext.FireEventPostUpdate(this.AssignmentsChanged, this, new CadAssignmentChangeEventArgs(removedAssignedUnits, addedAssignedUnits, updatedAssignedUnits));
	}

	/// <summary>
	/// Only call signs absent from the map reach here, and Dictionary.Add would throw on a
	/// duplicate key.
	/// </summary>
	private CadIncidentAssignedUnit AddNewUnitUnsafe(string callSign, ICadAssignedUnitUpdater updater, ICadUpdateContext updateContext)
	{
		CadIncidentAssignedUnit assignedUnit = updater.CreateAssignedUnit(callSign);
		if (_isCurrent)
		{
			assignedUnit.SetIsAssignedWithCurrent(true, updateContext);
		}

		assignedUnit.ReferenceContentChanged += this.OnReferenceContentChanged;
		_assignedUnitMap.Add(callSign, assignedUnit);
		return assignedUnit;
	}

	/// <summary>
	/// Expects the call sign to be in the map, or the indexer throws. The unit is detached and
	/// released before it leaves the map, then returned so the caller can report it.
	/// </summary>
	private CadIncidentAssignedUnit RemoveUnitUnsafe(string callSign, ICadUpdateContext updateContext)
	{
		CadIncidentAssignedUnit assignedUnit = _assignedUnitMap[callSign];
		if (_isCurrent)
		{
			assignedUnit.SetIsAssignedWithCurrent(false, updateContext);
		}

		assignedUnit.ReferenceContentChanged -= this.OnReferenceContentChanged;
		assignedUnit.RemoveReference();
		_assignedUnitMap.Remove(callSign);
		return assignedUnit;
	}

	private void OnReferenceContentChanged(object sender, EventArgs e)
	{
		// Passes the assigned unit as sender, so listeners can tell which unit changed.
		this.UnitStatusChanged?.Invoke(sender, EventArgs.Empty);
	}

	#endregion

	#region ICadAssignedUnitUpdater

	/// <summary>
	/// Hides which feed type the call signs came from. Both methods look records up by call sign in
	/// the list the updater was built with.
	/// </summary>
	private interface ICadAssignedUnitUpdater
	{
		CadIncidentAssignedUnit CreateAssignedUnit(string callSign);

		void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit);
	}

	#endregion

	#region UnitFeedUpdater

	private class UnitFeedUpdater : ICadAssignedUnitUpdater
	{
		#region Member Variables

		private readonly ICadIncidentInternal _parent;
		private readonly ICadContextInternal _context;
		private readonly ICadUpdateContext _updateContext;
		private readonly Dictionary<string, UnitFeed> _unitFeedMap = new Dictionary<string, UnitFeed>();

		#endregion

		#region Constructors

		public UnitFeedUpdater(ICadIncidentInternal parent, ICollection<UnitFeed> unitFeed, ICadContextInternal context, ICadUpdateContext updateContext)
		{
			_parent = parent;
			_context = context;
			_updateContext = updateContext;

			// Indexed by call sign. Dictionary.Add throws on a repeated or null call sign in the
			// feed.
			unitFeed?.ForEach(feed => _unitFeedMap.Add(feed.CallSign, feed));
		}

		#endregion

		#region ICadAssignedUnitUpdater Implementation

		public CadIncidentAssignedUnit CreateAssignedUnit(string callSign)
		{
			// The call sign must come from the same feed list used to build the map, or the lookup
			// throws.
			return new CadIncidentAssignedUnit(_parent, _unitFeedMap[callSign], _context, _updateContext);
		}

		public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit)
		{
			// Looks the record up by the unit's current call sign and refreshes it with isPrimary
			// left false.
			assignedUnit.Update(_unitFeedMap[assignedUnit.CallSign], _updateContext);
		}

		#endregion
	}

	#endregion

	#region UnitHandleUpdater

	private class UnitHandleUpdater : ICadAssignedUnitUpdater
	{
		#region Member Variables

		private readonly ICadIncidentInternal _parent;
		private readonly ICadContextInternal _context;
		private readonly ICadUpdateContext _updateContext;
		private readonly Dictionary<string, UnitHandle_2> _unitHandleMap = new Dictionary<string, UnitHandle_2>();

		#endregion

		#region Constructors

		public UnitHandleUpdater(ICadIncidentInternal parent, ICollection<UnitHandle_2> unitHandles, ICadContextInternal context, ICadUpdateContext updateContext)
		{
			_parent = parent;
			_context = context;
			_updateContext = updateContext;

			// One entry per call sign; a repeated call sign makes Add throw.
			unitHandles?.ForEach(feed => _unitHandleMap.Add(feed.CallSign, feed));
		}

		#endregion

		#region ICadAssignedUnitUpdater Implementation

		public CadIncidentAssignedUnit CreateAssignedUnit(string callSign)
		{
			return new CadIncidentAssignedUnit(_parent, _unitHandleMap[callSign], _context, _updateContext);
		}

		public void UpdateAssignedUnit(CadIncidentAssignedUnit assignedUnit)
		{
			// A handle update clears status data and IsPrimary on the unit.
			assignedUnit.Update(_unitHandleMap[assignedUnit.CallSign], _updateContext);
		}

		#endregion
	}

	#endregion
}
}

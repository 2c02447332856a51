using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.MonitorFilter;

namespace Pelravel.Responder.Cad.ViewModels.Units
{
	/// <summary>
	/// Captures the information for a CAD unit that appears in a badge.
	/// </summary>
	/// <remarks>Must be duck-type compatible with <see cref="ICadIncidentAgencyInfo"/>.</remarks>
	public interface IUnitBadgeInfo
	{
		/// <summary>
		/// Gets a CAD unit's call sign.
		/// </summary>
		/// <remarks>Is not supposed to be <c>null</c> or empty.</remarks>
		public string CallSign { get; }

		/// <summary>
		/// Gets a CAD unit's category code.
		/// </summary>
		/// <remarks>Is not supposed to be <see cref="StatusCategoryCode.None"/>.</remarks>
		public StatusCategoryCode StatusCategoryCode { get; }

		/// <summary>
		/// Gets a CAD unit's status abbreviation.
		/// </summary>
		/// <remarks>Is not supposed to be <c>null</c> or empty.</remarks>
		public string StatusAbbreviation { get; }

		/// <summary>
		/// Gets a CAD unit's agency code.
		/// </summary>
		/// <remarks>Used for filtering.</remarks>
		public string AgencyCode { get; }

		/// <summary>
		/// Gets whether a CAD unit is in the user's agency or unknown.
		/// </summary>
		/// <remarks>Used for filtering.</remarks>
		public bool IsInUserAgencyOrUnknown { get; }

		/// <summary>
		/// Gets whether a CAD unit is primary on an incident.
		/// </summary>
		/// <remarks>This allows us to bold strong labels, etc.</remarks>
		public bool IsPrimary { get; }
	}

	/// <summary>
	/// Captures a CAD unit info, which has been filtered.
	/// </summary>
	public interface IUnitBadgeInfoFiltered : IUnitBadgeInfo
	{
		/// <summary>
		/// Gets the filter used for this unit.
		/// </summary>
		CadMonitorSearchFilter Filter { get; }
	}

	/// <summary>
	/// An individual item that supports updates.
	/// </summary>
	/// <remarks>Used in strong-typed flattening operations, for notices.</remarks>
	/// <seealso cref="CadMonitorUnitViewModel"/>
	/// <seealso cref="Messages.CadMessageUnitViewModel"/>
	public interface IUpdatableFilteredUnit : IUnitBadgeInfoFiltered
	{
		/// <summary>
		/// Indicates that the unit will reset its filter material.
		/// </summary>
		/// <remarks>This allows listeners to detect that and respond to changes.
		/// If the unit has been removed, say because the status update located on
		/// a major incident, this notification will also be sent too.</remarks>
		event EventHandler Updated;
	}
}

namespace Pelravel.Responder.Cad.ViewModels
{
	/// <summary>
	/// Captures information that applies to both a CAD incident and CAD incident badge.
	/// </summary>
	/// <remarks>Must be duck-type compatible with <see cref="Units.IUnitBadgeInfo"/>.</remarks>
	public interface ICadIncidentAgencyInfo
	{
		/// <summary>
		/// Gets whether the CAD incident is in the user's agency or unknown.
		/// </summary>
		/// <remarks>Used for filtering.</remarks>
		public bool IsInUserAgencyOrUnknown { get; }

		/// <summary>
		/// Gets the agency code for the CAD incident.
		/// </summary>
		public string AgencyCode { get; }
	}
}

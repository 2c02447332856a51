using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter
{
	/// <summary>
	/// A filter that can filter CAD incidents.
	/// </summary>
	public interface IFilterIncidents
	{
		/// <summary>
		/// Returns whether a CAD incident should be shown.
		/// </summary>
		/// <param name="incident">The incident to examine.</param>
		/// <returns><c>true</c> if incident should be shown, else <c>false</c>.</returns>
		bool ShowIncident(ICadIncident incident);
	}
}

using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter
{
	/// <summary>
	/// A filter that can filter CAD units for view models.
	/// </summary>
	public interface IFilterUnits
	{
		/// <summary>
		/// Returns whether a CAD unit should be shown.
		/// </summary>
		/// <param name="unit">The unit to examine.</param>
		/// <returns><c>true</c> if unit should be shown, else <c>false</c>.</returns>
		bool ShowUnit(ICadUnit unit);
	}
}

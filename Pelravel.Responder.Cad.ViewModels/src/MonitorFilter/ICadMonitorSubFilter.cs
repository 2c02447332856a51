using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter
{
	/// <summary>
	/// Defines the contract for a basic sub filter, such as the one for a combo box or for text.
	/// </summary>
	/// <remarks>This is the level of filter we handle ourselves. All of the sub-filters
	/// know about their own parts, such as text, but the criterion filters handle the
	/// sub-filters as a group.</remarks>
	public interface ICadMonitorSubFilter : IDestructible
	{
		/// <summary>
		/// Indicates that the filter changed.
		/// </summary>
		event EventHandler<CadMonitorFilterEventArgs> FilterChanged;

		/// <summary>
		/// Indicates whether the filter is modified.
		/// </summary>
		/// <returns>Returns true when the filter is modified.</returns>
		bool IsFilterModified();

		/// <summary>
		/// Resets the filter.
		/// </summary>
		void ResetFilter();
	}
}

using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Cad.ViewModels.Monitor
{
	/// <summary>
	/// An item shown in the CAD Monitor.
	/// </summary>
	public interface ICadMonitorItem : IMapGraphicViewModel, IDestructible, IFilterable
	{
		/// <summary>
		/// Gets the command to show the details for this item.
		/// </summary>
		/// <remarks>The host application should display the view for this item. If this
		/// action is triggered from the map, then it should also fly to this item.</remarks>
		ActionCommand ShowDetailsCommand { get; }

		/// <summary>
		/// Gets the command to close the details for an item, so it hides them again. 
		/// </summary>
		/// <remarks>The host application should remove the view for this item from the overlay.
		/// </remarks>
		ActionCommand CloseDetailsCommand { get; }

		/// <summary>
		/// Gets whether the details for this monitor item are being shown for the current user's unit.
		/// </summary>
		bool IsVisibleForCurrentUnit { get; }
	}
}

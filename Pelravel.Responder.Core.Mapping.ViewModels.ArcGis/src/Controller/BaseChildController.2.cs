/*
 * Lets a child view model follow one MapController's map view. Initialize subscribes to the
 * controller's map-view events, and those events drive the OnMapViewInitialised and
 * OnMapViewDestroyed hooks that subclasses override. Destroy undoes both steps in reverse order.
 */
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.UI.Controls;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller
{
	public abstract class BaseChildController : ViewModelBase, IParameterized<MapController>, IDestructible
	{
		protected MapController Controller;
		protected MapView MapView;

		protected Map Map => Controller?.Map;

		/// <summary>
		/// The controller must be non-null. MapView stays null until the controller next raises
		/// MapViewInitialized.
		/// </summary>
		public virtual void Initialize(MapController controller)
		{
			Controller = controller;
			Controller.MapViewInitialized += ControllerOnMapViewInitialized;
			Controller.MapViewDestroyed += ControllerOnMapViewDestroyed;
		}

		protected virtual void OnMapViewInitialised()
		{
		}

		protected virtual void OnMapViewDestroyed()
		{
		}

		private void ControllerOnMapViewInitialized(object sender, EventArgs e)
		{
			InitializeMapView();
		}

		private void ControllerOnMapViewDestroyed(object sender, EventArgs e)
		{
			DestroyMapView();
		}

		private void InitializeMapView()
		{
			// Skips the hook when the same view is reported again, so subclasses set up only once
			// per view.
			if (!Equals(MapView, Controller.MapView))
			{
				MapView = Controller.MapView;
				OnMapViewInitialised();
			}
		}

		private void DestroyMapView()
		{
			if (MapView != null)
			{
				// The hook runs before MapView is cleared, so subclasses can still detach from the
				// old view.
				OnMapViewDestroyed();
				MapView = null;
			}
		}

		private void DestroyController()
		{
			if (Controller != null)
			{
				Controller.MapViewInitialized -= ControllerOnMapViewInitialized;
				Controller.MapViewDestroyed -= ControllerOnMapViewDestroyed;
				Controller = null;
			}
		}

		public virtual void Destroy()
		{
			DestroyMapView();
			DestroyController();
		}
	}
}

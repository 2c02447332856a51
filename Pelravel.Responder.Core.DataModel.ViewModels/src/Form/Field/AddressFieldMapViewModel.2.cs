/*
 * Map tab that keeps the map viewpoint and the address value's location in step in both
 * directions. A value location change re-centres the map, and a user pan writes the new centre
 * back into the value. _isSettingCenter marks viewpoint changes this class caused, so they are not
 * read back as input. Centring happens only while the tab is selected. A missing location falls
 * back to the last known position, or to the initial map location on first display, with selection
 * disabled.
 */
using System;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
	public class AddressFieldMapViewModel : AddressFieldInputViewModelBase
	{
		/// <summary>
		/// In degrees on each axis: a value at 47.00000000 and a centre at 47.00000005 differ by
		/// 5e-8, below the tolerance, so no update is made.
		/// </summary>
		private const double LocationTolerance = 0.0000001;

		private bool _isSelectionEnabled;

		private IMapContext _mapContext;

		/// <summary>
		/// Set just before a programmatic move and cleared by the next viewpoint change.
		/// </summary>
		private bool _isSettingCenter;

		public AddressFieldMapViewModel(IMapContext mapContext) : base(Resources.DataModel_Map, "IconAttachmentLocation", 2)
		{
			_mapContext = mapContext;
			// Detached in Destroy, which also destroys the map context.
			_mapContext.Controller.ViewpointController.ViewpointChanged += OnMapViewpointChanged;
			_mapContext.Controller.ViewpointController.HomeRequested += OnMapHomeRequested;
		}

		public IMapContext MapContext
		{
			get => _mapContext;
			private set => SetProperty(ref _mapContext, value);
		}

		public bool IsSelectionEnabled
		{
			get => _isSelectionEnabled;
			private set => SetProperty(ref _isSelectionEnabled, value);
		}

		public override void InitializeValue(AddressFieldValueViewModel value)
		{
			base.InitializeValue(value);

			if (Value != null)
			{
				Value.LocationChanged += ValueOnLocationChanged;

				// Runs only once a value is attached; later selection changes centre the map
				// again.
				InitializeMapCenter();
			}
		}

		public override void ValueCleared()
		{
			base.ValueCleared();
			UpdateMapLocationFromValue();
		}

		private void ValueOnLocationChanged(object sender, EventArgs e)
		{
			UpdateMapLocationFromValue();
		}

		protected override void OnIsSelectedChanged()
		{
			base.OnIsSelectedChanged();
			// Selecting the tab re-centres and applies the initial scale.
			InitializeMapCenter();
		}

		private void UpdateMapLocationFromValue()
		{
			if (!IsSelected)
			{
				return;
			}

			if (Value?.Location == null)
			{
				IsSelectionEnabled = false;
				// With no location the map shows the device position, and selection stays off.
				UpdateMapCenter(_mapContext.Controller.LocationDisplayController.LocationService.LastKnownLocation?.GeoCoordinate);
			}
			else
			{
				IsSelectionEnabled = true;
				// Plain centring keeps the user's current zoom.
				UpdateMapCenter(Value.Location.Value);
			}
		}

		private void InitializeMapCenter()
		{
			if (!IsSelected)
			{
				return;
			}

			if (Value?.Location == null)
			{
				IsSelectionEnabled = false;
				GeoCoordinate? mapInitialLocation = _mapContext.Controller.LocationDisplayController.LocationService.GetMapInitialLocation();
				UpdateMapCenterAndScale(mapInitialLocation);
			}
			else
			{
				IsSelectionEnabled = true;
				UpdateMapCenterAndScale(Value.Location.Value);
			}
		}

		private void UpdateMapCenter(GeoCoordinate? location)
		{
			// No move happens when the map is already at the target, so the flag stays unset.
			if (location != null && !Equals(_mapContext.Controller.ViewpointController.CenterCoordinate, location))
			{
				_isSettingCenter = true;
				_mapContext.Controller.ViewpointController.SetMapCenter(location.Value);
			}
		}

		private void UpdateMapCenterAndScale(GeoCoordinate? location)
		{
			if (location != null && !Equals(_mapContext.Controller.ViewpointController.CenterCoordinate, location))
			{
				_isSettingCenter = true;

				// Only initial centring sets this fixed scale; value-driven updates keep the zoom.
				const double INITIAL_MAP_SCALE = 8000;
				_mapContext.Controller.ViewpointController.SetMapCenterAndScale(location.Value, INITIAL_MAP_SCALE);
			}
		}

		private void OnMapViewpointChanged(object sender, EventArgs e)
		{
			if (!_isSettingCenter && IsSelected)
			{
				GeoCoordinate? location = MapContext.Controller.ViewpointController.CenterCoordinate;
				// Tiny offsets are ignored, so rounding in the map centre does not start a value
				// update and the re-centring that follows it.
				if (Value != null && !AreLocationsWithinTolerance(Value.Location, location, LocationTolerance))
				{
					Value.UpdateFromMapLocation(location);
				}

				IsSelectionEnabled = true;
			}
			// Cleared on every change, so only the one change right after a programmatic move is
			// skipped.
			_isSettingCenter = false;
		}

		private void OnMapHomeRequested(object sender, EventArgs e)
		{
			GeoCoordinate? lastKnownLocation = _mapContext.Controller.LocationDisplayController.LocationService.LastKnownLocation?.GeoCoordinate;
			if (lastKnownLocation != null)
			{
				Value?.UpdateFromMapLocation(lastKnownLocation);
				IsSelectionEnabled = true;
			}
			else
			{
				// With no known position the value is left unchanged.
				IsSelectionEnabled = false;
			}
		}

		private static bool AreLocationsWithinTolerance(GeoCoordinate? location1, GeoCoordinate? location2, double tolerance)
		{
			// Two missing locations count as equal, and one missing location counts as different.
			if (location1 == null)
			{
				return location2 == null;
			}

			if (location2 == null)
			{
				return false;
			}

			return Math.Abs(location1.Value.Latitude - location2.Value.Latitude) < tolerance &&
			       Math.Abs(location1.Value.Longitude - location2.Value.Longitude) < tolerance;
		}

		public override void Destroy()
		{
			if (Value != null)
			{
				Value.LocationChanged -= ValueOnLocationChanged;
			}

			if (MapContext != null)
			{
				MapContext.Controller.ViewpointController.ViewpointChanged -= OnMapViewpointChanged;
				MapContext.Controller.ViewpointController.HomeRequested -= OnMapHomeRequested;

				MapContext.Destroy();
				// Setting null makes a second Destroy skip this block.
				MapContext = null;
			}

			base.Destroy();
		}
	}
}

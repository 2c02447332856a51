/*
 * Groups map graphics under one ArcGIS GraphicsOverlay that shares the layer's generated Id. A
 * dictionary from graphic Id to MapGraphic is kept in step with the overlay's Graphics collection.
 * Bringing the layer forward is only requested, through an event that carries the layer Id.
 */
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
	public class MapGraphicsLayer : ViewModelBase, IMapGraphicsLayer
	{
		private readonly Dictionary<string, MapGraphic> _graphics;

		public event EventHandler<string> BringToFrontRequested;

		public MapGraphicsLayer(string name, MapGraphicsLayerController controller)
		{
			ControllerInternal = controller;
			_graphics = new Dictionary<string, MapGraphic>();
			Id = Guid.NewGuid().ToString();
			Name = name;
			Overlay = new GraphicsOverlay
			{
				Id = Id
			};
		}

		/// <summary>
		/// Each MapGraphic uses this to get its symbol from IconCache and to report selection
		/// changes.
		/// </summary>
		internal MapGraphicsLayerController ControllerInternal { get; }
		public string Id { get; }
		public string Name { get; }
		public GraphicsOverlay Overlay { get; }

		public bool IsVisible
		{
			get => Overlay.IsVisible;
			set
			{
				if (!Equals(Overlay.IsVisible, value))
				{
					Overlay.IsVisible = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool TryGetGraphic(string id, out MapGraphic graphic)
		{
			return _graphics.TryGetValue(id, out graphic);
		}

		public IMapGraphic AddGraphic(string label = null, IMapIconDefinition iconDefinition = null, GeoCoordinate? location = null)
		{
			// Each MapGraphic gets a new GUID Id, so the indexer adds a new entry rather than
			// replacing one.
			var graphic = new MapGraphic(this, label, iconDefinition, location);
			_graphics[graphic.Id] = graphic;
			Overlay.Graphics.Add(graphic.Graphic);
			return graphic;
		}

		public void RemoveGraphic(IMapGraphic graphic)
		{
			// Lookup is by Id only. A graphic this layer does not hold is ignored, and the overlay
			// is left unchanged.
			if (_graphics.Remove(graphic.Id, out var item))
			{
				Overlay.Graphics.Remove(item.Graphic);
			}
		}

		public void RequestBringToFront()
		{
			BringToFrontRequested?.Invoke(this, Id);
		}
	}
}

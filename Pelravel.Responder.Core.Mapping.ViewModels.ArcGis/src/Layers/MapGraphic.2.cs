/*
 * Wraps one IdentifiableGraphic as a bindable map item. Label, location and icon definition live
 * in fields, while selection, visibility, selectability and z-order read and write the graphic
 * directly. Changes that affect appearance ask the layer controller's IconCache for a fresh
 * symbol. Selection changes are also reported to that controller.
 */
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
	public class MapGraphic : ViewModelBase, IMapGraphic
	{
		private const int SelectionZIndex = int.MaxValue;

		private int _unselectedZIndex;
		private readonly MapGraphicsLayer _layer;
		private GeoCoordinate? _location;
		private IMapIconDefinition _iconDefinition;
		private string _label;

		public event EventHandler SelectedChanged;
		public event EventHandler VisibilityChanged;

		/// <summary>
		/// Chains to the layer-only constructor first so Graphic exists before the Location setter
		/// writes geometry. Label and definition are set without notifications, and the symbol is
		/// built once at the end.
		/// </summary>
		public MapGraphic(MapGraphicsLayer layer, string label, IMapIconDefinition iconDefinition, GeoCoordinate? location) : this(layer)
		{
			_label = label;
			_iconDefinition = iconDefinition;
			Location = location;
			UpdateIcon();
		}

		public MapGraphic(MapGraphicsLayer layer)
		{
			_layer = layer;
			Id = Guid.NewGuid().ToString();
			Graphic = new IdentifiableGraphic(Id);
		}

		public IMapGraphicsLayer Layer => _layer;
		public string Id { get; }
		public IdentifiableGraphic Graphic { get; }

		public string Label
		{
			get => _label;
			set
			{
				if (SetProperty(ref _label, value))
				{
					UpdateIcon();
				}
			}
		}

		public GeoCoordinate? Location
		{
			get => _location;
			set
			{
				if (SetProperty(ref _location, value))
				{
					Graphic.Geometry = _location.ToMapPoint();
				}
			}
		}

		public IMapIconDefinition IconDefinition
		{
			get => _iconDefinition;
			set
			{
				if (SetProperty(ref _iconDefinition, value))
				{
					UpdateIcon();
				}
			}
		}

		public bool IsSelectable
		{
			get => Graphic.IsSelectable;
			set
			{
				if (!Equals(Graphic.IsSelectable, value))
				{
					Graphic.IsSelectable = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool IsSelected
		{
			get => Graphic.IsSelected;
			set
			{
				if (!Equals(Graphic.IsSelected, value))
				{
					// Graphic.IsSelected is written first because the icon cache reads IsSelected
					// to choose the selected or unselected symbol.
					Graphic.IsSelected = value;
					RaisePropertyChanged();
					UpdateIcon();
					_layer.ControllerInternal.OnGraphicSelectionChanged(this);
					// The saved value restores the old order on deselect. With ZIndex set to 5,
					// selecting moves the graphic to int.MaxValue and deselecting puts it back at
					// 5.
					Graphic.ZIndex = value ? SelectionZIndex : _unselectedZIndex;
					RaisePropertyChanged(nameof(ZIndex));

					SelectedChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public bool IsVisible
		{
			get => Graphic.IsVisible;
			set
			{
				if (!Equals(Graphic.IsVisible, value))
				{
					Graphic.IsVisible = value;
					RaisePropertyChanged();
					VisibilityChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public int ZIndex
		{
			get => Graphic.ZIndex;
			set
			{
				if (!Equals(Graphic.ZIndex, value))
				{
					Graphic.ZIndex = value;
					// Also recorded as the value restored after deselection. If set while
					// selected, it replaces int.MaxValue on the graphic at once.
					_unselectedZIndex = value;
					RaisePropertyChanged();
				}
			}
		}

		public void Select()
		{
			IsSelected = true;
		}

		public void Deselect()
		{
			IsSelected = false;
		}

		private void UpdateIcon()
		{
			// A null definition clears the symbol instead of calling GetIcon, whose switch would
			// throw on null.
			Graphic.Symbol = _iconDefinition == null ? null : _layer.ControllerInternal.IconCache.GetIcon(this);
		}
	}
}

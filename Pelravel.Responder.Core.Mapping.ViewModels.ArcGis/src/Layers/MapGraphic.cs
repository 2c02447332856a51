/*
 * Wraps one point graphic on a graphics overlay as a bindable view-model with a label, icon,
 * location and selection state. The graphic is created once with a fresh id tied to its owning
 * layer, and each property writes through to it. The label and selected flag are also copied into
 * graphic attributes under fixed keys. Selection is changed only through the internal Select and
 * Deselect calls, and each change rebuilds the symbol through the owning layer controller's icon
 * cache.
 */
using System;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public class MapGraphic : BaseViewModel, IMapGraphicInternal
    {
        /// <summary>
        /// Attribute keys written on every graphic; both are seeded in the constructor so each
        /// graphic has them from the start.
        /// </summary>
        public const string LabelAttribute = "LabelAttribute";
        public const string SelectedAttribute = "SelectedAttribute";

        private readonly IMapGraphicsLayerInternal _layer;
        private GeoCoordinate? _location;
        private IMapIconDefinition _iconDefinition;
        private string _label;
        
        public event EventHandler SelectedChanged;
        public event EventHandler VisibilityChanged;

        /// <summary>
        /// Label and icon are stored in the fields directly, so no change notifications are raised.
        /// Location goes through its setter to build the geometry, which stays unset when the
        /// location is null because that equals the field's default.
        /// </summary>
        public MapGraphic(IMapGraphicsLayerInternal layer, string label, IMapIconDefinition iconDefinition, GeoCoordinate? location) : this(layer)
        {
            _label = label;
            Graphic.Attributes[LabelAttribute] = label;
            _iconDefinition = iconDefinition;
            Location = location;
            UpdateIcon();
        }

        public MapGraphic(IMapGraphicsLayerInternal layer)
        {
            _layer = layer;
            Id = Guid.NewGuid().ToString();
            // _layer must be assigned first because Layer reads it to supply the layer id.
            var identifiableGraphic = new IdentifiableGraphic(Id, Layer.Id);
            identifiableGraphic.Attributes[LabelAttribute] = "";
            identifiableGraphic.Attributes[SelectedAttribute] = false;
            Graphic = identifiableGraphic;
        }

        public IMapGraphicsLayer Layer => _layer;

        public string Id { get; }

        public IdentifiableGraphic Graphic { get; }

        public string Label
        {
            get { return _label; }
            set
            {
                if (SetProperty(ref _label, value))
                {
                    // Attribute is written only when the value actually changed.
                    Graphic.Attributes[LabelAttribute] = value;
                }
            }
        }

        public GeoCoordinate? Location
        {
            get { return _location; }
            set
            {
                if (SetProperty(ref _location, value))
                {
                    // The geometry is rebuilt from the stored value on every change.
                    Graphic.Geometry = _location.ToMapPoint();
                }
            }
        }

        public IMapIconDefinition IconDefinition
        {
            get { return _iconDefinition; }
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
            get { return this.Graphic.IsSelectable; }
            set
            {
                // No backing field; the graphic's own flag is the single source of truth, so
                // notification fires only on a real change.
                if (!Equals(this.Graphic.IsSelectable, value))
                {
                    this.Graphic.IsSelectable = value;
                    RaisePropertyChanged(nameof(IsSelectable));
                }
            }
        }

        /// <summary>
        /// Read-only here; the owning layer drives it through Select and Deselect.
        /// </summary>
        public bool IsSelected => Graphic.IsSelected;

        public bool IsVisible
        {
            get { return this.Graphic.IsVisible; }
            set
            {
                if (!Equals(this.Graphic.IsVisible, value))
                {
                    this.Graphic.IsVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                    // VisibilityChanged is raised after the property notification, so handlers can
                    // already read the new value.
                    VisibilityChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public int ZIndex
        {
            get { return this.Graphic.ZIndex; }
            set
            {
                if (!Equals(this.Graphic.ZIndex, value))
                {
                    this.Graphic.ZIndex = value;
                    RaisePropertyChanged(nameof(ZIndex));
                }
            }
        }

        internal void Select()
        {
            UpdateSelection(true);
        }

        internal void Deselect()
        {
            UpdateSelection(false);
        }

        private void UpdateSelection(bool value)
        {
            // Repeated Select or Deselect calls do nothing and raise no events.
            if (!Equals(this.Graphic.IsSelected, value))
            {
                // The flag is set before UpdateIcon so the icon cache is handed a graphic already
                // in its new state, for example a selected icon after Select.
                this.Graphic.IsSelected = value;
                UpdateIcon();
                
                Graphic.Attributes[SelectedAttribute] = value;
                RaisePropertyChanged(nameof(IsSelected));
                SelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void UpdateIcon()
        {
            // Without an icon definition the symbol is cleared instead of asking the cache.
            Graphic.Symbol = _iconDefinition != null
                ? _layer.ControllerInternal.IconCache.GetIcon(this)
                : null;
        }
    }
}

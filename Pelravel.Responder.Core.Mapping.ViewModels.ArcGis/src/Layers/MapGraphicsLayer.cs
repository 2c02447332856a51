/*
 * Manages one named overlay of point graphics plus the selection state for them. Graphics are
 * created and indexed here and drawn on this layer's own overlay. While selected, a graphic is
 * moved onto the controller's shared selection overlay, and it moves back when deselected. Labels
 * come from the currently selected basemap, and the text symbol is replaced whenever the basemap
 * changes. Destroy must be called to drop the basemap subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public class MapGraphicsLayer : BaseViewModel, IMapGraphicsLayerInternal
    {
        /// <summary>
        /// Every graphic created by this layer, keyed by graphic id, whether or not it is selected.
        /// </summary>
        private readonly Dictionary<string, MapGraphic> _graphics;
        /// <summary>
        /// Subset of _graphics currently moved onto the controller's selection overlay.
        /// </summary>
        private readonly Dictionary<string, MapGraphic> _selectedGraphics;
        private readonly MapLabelDefinition _labelDefinition;
        private readonly IBasemapControllerInternal _basemapController;

        public event EventHandler SelectionChanged;

        public MapGraphicsLayer(string name, IMapGraphicsLayerControllerInternal controller)
        {
            ControllerInternal = controller;
            _basemapController = ControllerInternal.Controller.BasemapControllerInternal;
            _graphics = new Dictionary<string, MapGraphic>();
            _selectedGraphics = new Dictionary<string, MapGraphic>();
            Id = Guid.NewGuid().ToString();
            Name = name;
            // One label definition is created per layer and then updated in place, so the same
            // instance stays registered on the overlay.
            _labelDefinition = new MapLabelDefinition(_basemapController.SelectedBasemap.GetLabelDefinition(false));
            Overlay = new GraphicsOverlay
            {
                Id = this.Id,
                LabelsEnabled = true
            };

            this.Overlay.LabelDefinitions.Add(_labelDefinition.LabelDefinition);

            // Kept until Destroy; without it, basemap changes would no longer update this layer's
            // labels.
            _basemapController.SelectedBaseMapChanged += BasemapControllerInternalOnSelectedBaseMapChanged;
        }

        public IMapGraphicsLayerControllerInternal ControllerInternal { get; }

        public string Id { get; }

        public string Name { get; }

        public GraphicsOverlay Overlay { get; }
        
        public IMapLabelDefinition LabelDefinition => _labelDefinition;

        /// <summary>
        /// A live view of the dictionary values, so it reflects later selection changes.
        /// </summary>
        public IReadOnlyCollection<IMapGraphic> SelectedGraphics => _selectedGraphics.Values;

        public bool IsVisible
        {
            get { return this.Overlay.IsVisible; }
            set
            {
                if (!Equals(this.Overlay.IsVisible, value))
                {
                    this.Overlay.IsVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        internal void ClearSelected(bool raiseChanges = true)
        {
            if (_selectedGraphics.Count == 0)
            {
                return;
            }

            // ToList takes a copy because entries are removed from the dictionary while it is
            // being iterated.
            foreach (var graphic in _selectedGraphics.Values.ToList())
            {
                this.ControllerInternal.SelectionOverlay.Graphics.Remove(graphic.Graphic);
                this.Overlay.Graphics.Add(graphic.Graphic);
                _selectedGraphics.Remove(graphic.Id);
                graphic.Deselect();
            }

            // UpdateSelected passes false so that a replacement raises one SelectionChanged event
            // rather than two.
            if (raiseChanges)
            {
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the whole selection: every current graphic goes back to this overlay, then each
        /// given graphic is moved to the selection overlay and marked selected. An empty collection
        /// just clears.
        /// </summary>
        internal void UpdateSelected(IReadOnlyCollection<MapGraphic> selection)
        {
            this.ClearSelected(false);
            foreach (var mapGraphic in selection)
            {
                _selectedGraphics[mapGraphic.Id] = mapGraphic;
                this.Overlay.Graphics.Remove(mapGraphic.Graphic);
                this.ControllerInternal.SelectionOverlay.Graphics.Add(mapGraphic.Graphic);
                mapGraphic.Select();
            }

            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool TryGetGraphic(string id, out MapGraphic graphic)
        {
            return _graphics.TryGetValue(id, out graphic);
        }

        /// <summary>
        /// New graphics start unselected and are drawn on this layer's overlay.
        /// </summary>
        public IMapGraphic AddGraphic(
            string label = null,
            IMapIconDefinition iconDefinition = null,
            GeoCoordinate? location = null)
        {
            MapGraphic mapGraphic = new MapGraphic(this, label, iconDefinition, location);
            _graphics[mapGraphic.Id] = mapGraphic;
            this.Overlay.Graphics.Add(mapGraphic.Graphic);
            return mapGraphic;
        }

        public void RemoveGraphic(IMapGraphic graphic)
        {
            // Ids not created by this layer are ignored without raising events.
            if (this._graphics.Remove(graphic.Id, out var mapGraphic))
            {
                // A selected graphic is not on this overlay, so this removal finds nothing there;
                // the selection overlay is handled below.
                this.Overlay.Graphics.Remove(mapGraphic.Graphic);
                if (this._selectedGraphics.Remove(graphic.Id))
                {
                    this.ControllerInternal.SelectionOverlay.Graphics.Remove(mapGraphic.Graphic);
                    // Only removing a selected graphic raises change events, and it notifies both
                    // this layer and the controller.
                    this.SelectionChanged?.Invoke(this, EventArgs.Empty);
                    this.ControllerInternal.RaiseSelectionChange();
                }
            }
        }

        private void BasemapControllerInternalOnSelectedBaseMapChanged(object sender, EventArgs e)
        {
            // Only the text symbol of the existing definition is swapped, so the label definition
            // stays registered on the overlay.
            _labelDefinition.LabelDefinition.TextSymbol = _basemapController.SelectedBasemap.GetLayerLabel();
        }

        public void Destroy()
        {
            _basemapController.SelectedBaseMapChanged -= BasemapControllerInternalOnSelectedBaseMapChanged;
        }

    }
}

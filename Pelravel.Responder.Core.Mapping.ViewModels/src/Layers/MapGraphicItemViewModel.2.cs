/*
 * Base view model for one item drawn on the map, binding a model object to a map graphic. It
 * exposes the graphic's label, location, icon, selection and visibility as bindable properties
 * that read and write the graphic directly. Initialize must run before any of these properties is
 * used. Setters raise a change notification only when the value really differs. Changes made on
 * the graphic itself arrive through its events and are re-raised as notifications. Destroy
 * detaches those event handlers.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers
{
    public abstract class MapGraphicItemViewModel<TModel> : ViewModelBase, IParameterizedViewModel<IMapContext, IMapGraphic, TModel>,
        IMapGraphicViewModel
    {
        public abstract string Id { get; }
        public IMapContext MapContext { get; private set; }
        public IMapGraphic Graphic { get; private set; }
        public TModel Model { get; private set; }

        public string Label
        {
            get => Graphic.Label;
            set
            {
                if (!Equals(Graphic.Label, value))
                {
                    Graphic.Label = value;
                    RaisePropertyChanged();
                }
            }
        }

        public GeoCoordinate? Location
        {
            get => Graphic.Location;
            set
            {
                if (!Equals(Graphic.Location, value))
                {
                    Graphic.Location = value;
                    RaisePropertyChanged();
                }
            }
        }

        public IMapIconDefinition IconDefinition
        {
            get => Graphic.IconDefinition;
            set
            {
                if (!Equals(Graphic.IconDefinition, value))
                {
                    Graphic.IconDefinition = value;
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
                    Graphic.IsSelected = value;
                    // Selecting an item recentres the map on it before listeners are notified;
                    // deselecting leaves the view where it is.
                    if (value)
                    {
                        PanToLocation();
                    }
                    RaisePropertyChanged();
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
                }
            }
        }

        /// <summary>
        /// An override that skips this base call leaves MapContext, Graphic and Model null, and the
        /// graphic's events are then not forwarded.
        /// </summary>
        public virtual void Initialize(IMapContext context, IMapGraphic graphic, TModel model)
        {
            MapContext = context;
            Graphic = graphic;
            Model = model;

            // Each call adds another subscription, while Destroy removes one of each handler.
            Graphic.SelectedChanged += OnGraphicSelectedChanged;
            Graphic.VisibilityChanged += OnGraphicVisibilityChanged;
        }

        private void OnGraphicVisibilityChanged(object sender, EventArgs e)
        {
            OnVisibilityChanged();
        }

        private void OnGraphicSelectedChanged(object sender, EventArgs e)
        {
            OnIsSelectedChanged();
        }
        
        public void PanToLocation()
        {
            // Does nothing when the item has no location. The centring call's result is not
            // awaited, so this returns before the map has moved.
            if (Location.HasValue)
            {
                MapContext.Controller.ViewpointController.SetMapCenterAsync(new[] {Location.Value});
            }
        }

        /// <summary>
        /// These hooks run when the graphic reports a change on its own. The default only raises
        /// the property notification, so an override that skips the base stops bindings from
        /// updating.
        /// </summary>
        protected virtual void OnIsSelectedChanged()
        {
            RaisePropertyChanged(nameof(IsSelected));
        }

        protected virtual void OnVisibilityChanged()
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        public virtual void Destroy()
        {
            // Guards against Destroy being called before Initialize, while Graphic is still null.
            if (Graphic != null)
            {
                Graphic.SelectedChanged -= OnGraphicSelectedChanged;
                Graphic.VisibilityChanged -= OnGraphicVisibilityChanged;
            }
        }
    }
}

/*
 * Base view model wrapping one map graphic and its model object. Label, Location, IconDefinition
 * and IsVisible read and write straight through to the graphic, and raise PropertyChanged only
 * when the value actually changes. Initialize must run before any other member: it stores the
 * context, graphic and model and subscribes to the graphic's selection and visibility events,
 * which come back out as property notifications. Selection is changed only through the context's
 * graphics layer controller, never set here, and Destroy detaches the event handlers.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public abstract class MapGraphicItemViewModel<TModel>(ILogger logger, IUiContext uiContext)
    : BaseLoggingViewModel(logger, uiContext), IParameterizedViewModel<IMapContext, IMapGraphic, TModel>, IMapGraphicViewModel
{
    public abstract string Id { get; }
    
    [PublicAPI]
    public IMapContext MapContext { get; private set; }
    
    public IMapGraphic Graphic { get; private set; }
    
    public TModel Model { get; private set; }

    public string Label
    {
        get => Graphic.Label;
        set
        {
            // Compared with object.Equals, so setting the same text again raises nothing.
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

    /// <summary>
    /// Read-only here; SelectAndPan and UnSelect go through the graphics layer controller, and the
    /// change returns through SelectedChanged.
    /// </summary>
    public bool IsSelected => Graphic.IsSelected;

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
    /// Virtual so subclasses can extend setup, and an override should call this to keep the event
    /// wiring.
    /// </summary>
    public virtual void Initialize(IMapContext context, IMapGraphic graphic, TModel model)
    {
        MapContext = context;
        Graphic = graphic;
        Model = model;
        
        Graphic.SelectedChanged += OnGraphicSelectedChanged;
        Graphic.VisibilityChanged += OnGraphicVisibilityChanged;
    }

    public void UnSelect()
    {
        // Skips the controller call when the graphic is already unselected.
        if (IsSelected)
        {
            MapContext.Controller.GraphicsLayerController.RemoveFromSelected(Graphic);
        }
    }
    
    public void SelectAndPan()
    {
        MapContext.Controller.GraphicsLayerController.UpdateSelected(Graphic);
        // Selection is updated before panning, and PanToLocation does nothing when the graphic has
        // no location.
        PanToLocation();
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
        if (Location.HasValue)
        {
            MapContext.Controller.ViewpointController.SetMapCenterAsync(Location.Value);
        }
    }

    /// <summary>
    /// An override that skips this base call stops the IsSelected notifications.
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
        // Allows Destroy before Initialize, while Graphic is still null.
        if (Graphic != null)
        {
            Graphic.SelectedChanged -= OnGraphicSelectedChanged;
            Graphic.VisibilityChanged -= OnGraphicVisibilityChanged;
        }
    }
}

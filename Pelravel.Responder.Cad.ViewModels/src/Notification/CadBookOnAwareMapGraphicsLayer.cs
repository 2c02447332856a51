/*
 * Shows a map graphics layer only while the unit is booked on and the caller still wants it
 * visible. The constructor subscribes to the book-on state's StateChanged event, and Initialize
 * applies visibility once the layer exists. Destroy unsubscribes so the state object stops holding
 * this layer.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using System;

namespace Pelravel.Responder.Cad.ViewModels.Notification;

public class CadBookOnAwareMapGraphicsLayer<T> : MapGraphicsLayerViewModel<T> where T : IMapGraphicViewModel
{
    private readonly ICadBookOnStateViewModel _bookOnState;
    private bool _desiredVisibility = true;

    public CadBookOnAwareMapGraphicsLayer(ICadBookOnStateViewModel bookOnState)
    {
        _bookOnState = bookOnState;
        _bookOnState.StateChanged += BookOnStateOnStateChanged;
    }

    public override void Initialize(IMapContext mapContext, IMapGraphicsLayer layer)
    {
        base.Initialize(mapContext, layer);
        RefreshLayerVisibility();
    }

    public void UpdateDesiredVisibility(bool desiredVisibility)
    {
        _desiredVisibility = desiredVisibility;
        RefreshLayerVisibility();
    }

    private void BookOnStateOnStateChanged(object sender, EventArgs e)
    {
        RefreshLayerVisibility();
    }

    private void RefreshLayerVisibility()
    {
        // Visibility is the AND of both flags, so UpdateDesiredVisibility(true) cannot show the
        // layer while booked off. Before Initialize the layer is null and the call does nothing.
        if (Layer != null) Layer.IsVisible = _bookOnState.IsBookedOn && _desiredVisibility;
    }

    public override void Destroy()
    {
        _bookOnState.StateChanged -= BookOnStateOnStateChanged;
        base.Destroy();
    }
}

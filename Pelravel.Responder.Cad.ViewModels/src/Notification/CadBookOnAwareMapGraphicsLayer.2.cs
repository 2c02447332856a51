using System;
using Pelravel.Responder.Cad.ViewModels.MobileUnits;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;

namespace Pelravel.Responder.Cad.ViewModels.Notification
{
    /// <summary>
    /// A <see cref="IMapGraphicsLayer" /> that is properly dealt with
    /// when the user is not booked on.
    /// </summary>
    /// <typeparam name="T">Type of map graphic view model this layer contains</typeparam>
    public class CadBookOnAwareMapGraphicsLayer<T> : MapGraphicsLayerViewModel<T> where T : IMapGraphicViewModel
    {
        private readonly ICadBookOnStateViewModel _bookOnState;
        private bool _desiredVisibility;

        /// <inheritdoc />
        public CadBookOnAwareMapGraphicsLayer(ICadBookOnStateViewModel bookOnState)
        {
            _desiredVisibility = true;
            _bookOnState = bookOnState;
            _bookOnState.StateChanged += BookOnStateOnStateChanged;
        }

        /// <inheritdoc />
        public override void Initialize(IMapContext mapContext, IMapGraphicsLayer layer)
        {
            base.Initialize(mapContext, layer);
            RefreshLayerVisibility();
        }

        /// <summary>
        /// Update the desired visibility of the map graphics layer.
        /// 
        /// The visibility may not necessarily reflect the desired mode (this is the scenario when the
        /// user is not booked on), but the desired visibility is remembered for if the user changes state
        /// to booked-on.
        /// </summary>
        /// <param name="desiredVisibility">Desired visibility of the map graphics layer</param>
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
            if (Layer != null)
            {
                Layer.IsVisible = _bookOnState.IsBookedOn && _desiredVisibility;
            }
        }

        /// <inheritdoc />
        public override void Destroy()
        {
            _bookOnState.StateChanged -= BookOnStateOnStateChanged;

            base.Destroy();
        }
    }
}

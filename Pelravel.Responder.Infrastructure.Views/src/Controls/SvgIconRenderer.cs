/*
 * Draws one DrawingGroup inside an element of fixed square size set at construction. SvgIcon hands
 * it each new group through RenderDrawing and reads DrawingGroup back to clear bindings before
 * replacing it; storing a group also invalidates the visual, so OnRender runs again.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Controls
{
    public class SvgIconRenderer : FrameworkElement
    {
        private DrawingGroup _drawingGroup;

        public DrawingGroup DrawingGroup => _drawingGroup;

        public SvgIconRenderer(double renderSize)
        {
            Width = renderSize;
            Height = renderSize;
            Focusable = false;
        }

        public void RenderDrawing(DrawingGroup drawingGroup)
        {
            _drawingGroup = drawingGroup;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            if (DrawingGroup != null)
            {
                var drawingImage = new DrawingImage(DrawingGroup);
                // Drawn at the group's own Bounds, so the drawing keeps its source coordinates and
                // is not stretched to this element's Width and Height.
                dc.DrawImage(drawingImage, DrawingGroup.Bounds);
            }
        }
    }
}

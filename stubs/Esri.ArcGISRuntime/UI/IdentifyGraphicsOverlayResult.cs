/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the graphics of an
 * overlay found at a screen point.
 */
namespace Esri.ArcGISRuntime.UI;

public class IdentifyGraphicsOverlayResult
{
    internal IdentifyGraphicsOverlayResult(GraphicsOverlay graphicsOverlay, IReadOnlyList<Graphic> graphics)
    {
        GraphicsOverlay = graphicsOverlay;
        Graphics = graphics;
    }

    public GraphicsOverlay GraphicsOverlay { get; }

    public IReadOnlyList<Graphic> Graphics { get; }
}

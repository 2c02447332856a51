/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: how a view marks
 * selected graphics.
 */
using System.Drawing;

namespace Esri.ArcGISRuntime.UI;

public class SelectionProperties
{
    public SelectionProperties(Color color)
    {
        Color = color;
    }

    public Color Color { get; }
}

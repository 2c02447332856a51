/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: where a label sits
 * relative to its feature.
 */
namespace Esri.ArcGISRuntime.ArcGISServices;

public enum LabelingPlacement
{
    Automatic,
    LineCenterEnd
}

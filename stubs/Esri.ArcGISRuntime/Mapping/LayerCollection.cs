/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an ordered list of
 * layers.
 */
using System.Collections.ObjectModel;

namespace Esri.ArcGISRuntime.Mapping;

public class LayerCollection : Collection<Layer>
{
}

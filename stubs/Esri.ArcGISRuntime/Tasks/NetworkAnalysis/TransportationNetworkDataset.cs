/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: a road network read
 * from an offline map package. The stand-in reads no packages, so none is ever made.
 */
namespace Esri.ArcGISRuntime.Tasks.NetworkAnalysis;

public class TransportationNetworkDataset
{
    private TransportationNetworkDataset()
    {
    }
}

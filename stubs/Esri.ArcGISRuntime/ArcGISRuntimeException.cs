/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an error that the
 * engine reports.
 */
namespace Esri.ArcGISRuntime;

public class ArcGISRuntimeException : Exception
{
    public ArcGISRuntimeException(string message) : base(message)
    {
    }
}

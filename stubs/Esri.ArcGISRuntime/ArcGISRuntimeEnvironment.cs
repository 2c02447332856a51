/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the engine's global
 * settings. It holds the API key it is given. It has no licence levels, so the licence string is
 * neither checked nor grants anything.
 */
namespace Esri.ArcGISRuntime;

public static class ArcGISRuntimeEnvironment
{
    public static string? ApiKey { get; set; }

    public static void Initialize()
    {
    }

    public static void SetLicense(string licenseKey)
    {
    }
}

/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an offline map
 * package file. Opening checks that the file exists; the stand-in reads no package contents, so
 * an opened package holds no maps and no locator.
 */
using System.IO;
using Esri.ArcGISRuntime.Tasks.Geocoding;

namespace Esri.ArcGISRuntime.Mapping;

public class MobileMapPackage
{
    private MobileMapPackage(string path)
    {
        Path = path;
    }

    public string Path { get; }

    public IReadOnlyList<Map> Maps { get; } = [];

    public LocatorTask? LocatorTask => null;

    public static Task<MobileMapPackage> OpenAsync(string filePath)
    {
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException("Mobile map package not found.", filePath);
        }

        return Task.FromResult(new MobileMapPackage(filePath));
    }

    public void Close()
    {
    }
}

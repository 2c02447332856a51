/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: raster data, here from
 * an image service address. Nothing is fetched.
 */
namespace Esri.ArcGISRuntime.Rasters;

public abstract class Raster
{
}

public class ImageServiceRaster : Raster
{
    public ImageServiceRaster(Uri uri)
    {
        Uri = uri;
    }

    public Uri Uri { get; }
}

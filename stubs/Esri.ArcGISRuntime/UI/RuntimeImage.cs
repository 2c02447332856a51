/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: an image, held as the
 * bytes of its encoded file.
 */
namespace Esri.ArcGISRuntime.UI;

public class RuntimeImage
{
    public RuntimeImage(byte[] imageData)
    {
        ImageData = imageData;
    }

    public byte[] ImageData { get; }
}

/*
 * Stand-in for ZXing.Windows.Compatibility, which no package serves here: a barcode writer of
 * ZXing.Net whose output is a System.Drawing bitmap. ZXing.Net encodes the text; BitmapRenderer
 * draws the encoded matrix.
 */
using System.Drawing;
using ZXing;

namespace ZXing.Windows.Compatibility;

public class BarcodeWriter : BarcodeWriter<Bitmap>
{
    public BarcodeWriter()
    {
        Renderer = new BitmapRenderer();
    }

    public Bitmap WriteAsBitmap(string contents) => Write(contents);
}

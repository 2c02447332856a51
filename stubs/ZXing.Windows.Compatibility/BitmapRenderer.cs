/*
 * Stand-in for ZXing.Windows.Compatibility: draws a ZXing.Net bit matrix as a black-on-white
 * System.Drawing bitmap, one pixel for each module of the matrix.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Windows.Compatibility;

public class BitmapRenderer : IBarcodeRenderer<Bitmap>
{
    private const int Black = unchecked((int)0xFF000000);
    private const int White = unchecked((int)0xFFFFFFFF);

    public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

    /// <summary>
    /// Format, content and options go unused, so no text is drawn under a linear barcode, as
    /// ZXing.Net's renderer does without PureBarcode.
    /// </summary>
    public Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions? options)
    {
        var pixels = new int[matrix.Width * matrix.Height];
        for (var y = 0; y < matrix.Height; y++)
        {
            for (var x = 0; x < matrix.Width; x++)
            {
                pixels[y * matrix.Width + x] = matrix[x, y] ? Black : White;
            }
        }

        var bitmap = new Bitmap(matrix.Width, matrix.Height, PixelFormat.Format32bppArgb);
        var data = bitmap.LockBits(new Rectangle(0, 0, matrix.Width, matrix.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            for (var y = 0; y < matrix.Height; y++)
            {
                Marshal.Copy(pixels, y * matrix.Width, data.Scan0 + y * data.Stride, matrix.Width);
            }
        }
        finally
        {
            bitmap.UnlockBits(data);
        }

        return bitmap;
    }
}

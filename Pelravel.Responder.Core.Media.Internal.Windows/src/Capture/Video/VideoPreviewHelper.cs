/*
 * Copies the raw bytes of a SoftwareBitmap into a managed array by locking its buffer and reading
 * it through the native byte-access interface.
 */
using Windows.Graphics.Imaging;
using WinRT;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Video
{
    public static class VideoPreviewHelper
    {
        public static unsafe byte[] GetPixels(this SoftwareBitmap bmp)
        {
            using var input = bmp.LockBuffer(BitmapBufferAccessMode.ReadWrite);
            using var reference = input.CreateReference();
            reference.As<IMemoryBufferByteAccess>().GetBuffer(out var source, out var capacity);
            // The copy must finish inside these using scopes, because the pointer is valid only
            // while the buffer lock and reference are held.
            return GetPixels(source, capacity);
        }

        private static unsafe byte[] GetPixels(byte* source, uint capacity)
        {
            var content = new byte[capacity];
            for (var i = 0; i < capacity; i++)
            {
                content[i] = source[i];
            }

            return content;
        }
    }
}

/*
 * Lists the image file extensions the app accepts and checks an extension against them.
 */
namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    using System.Collections.Generic;

    public static class ImageFileExtensions
    {
        public const string Bmp = "bmp";
        public const string Jpg = "jpg";
        public const string Jpeg = "jpeg";
        public const string Png = "png";
        public const string Tiff = "tiff";
        public const string Gif = "gif";
        public const string Ico = "ico";

        private static readonly List<string> s_supportedImageFormats = new()
        {
            Bmp,
            Jpg,
            Jpeg,
            Png,
            Tiff,
            Gif,
            Ico
        };

        public static bool IsSupportedFileExtension(string extension)
        {
            // Null is false; a leading dot and case are ignored, so .JPEG passes while tif, not
            // listed, fails.
            return extension != null && s_supportedImageFormats.Contains(extension.TrimStart('.').ToLower());
        }
    }
}

/*
 * File helpers for items picked from storage. One gives a content type with fallbacks for when
 * Windows reports none. The other gives a thumbnail stream: images that ImageUtil supports are
 * re-encoded from the file itself at the requested size, while other files get the shell
 * thumbnail, which can be refused when it is only an icon.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.FileProperties;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Core.Media.Internal.Windows
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class StorageFileExtensions
    {
        /// <summary>
        /// The lookup ignores case, so ".HEIC" and ".heic" both map to image/heic.
        /// </summary>
        private static readonly Dictionary<string, string> s_fallbackContentTypesByExtension =
            new(StringComparer.InvariantCultureIgnoreCase)
            {
                [".heic"] = "image/heic",
                [".heif"] = "image/heif"
            };

        private const string FallbackContentType = "application/octet-stream";

        public static string GetContentTypeWithFallbacks(this StorageFile storageFile)
        {
            var contentType = storageFile.ContentType;

            if (string.IsNullOrEmpty(contentType))
            {
                // If ContentType is null, we can try to set it based on the file extension.
                var extension = storageFile.FileType;
                // Any extension not in the table gets the generic binary type.
                if (!s_fallbackContentTypesByExtension.TryGetValue(extension, out contentType))
                {
                    contentType = FallbackContentType;
                }
            }

            return contentType;
        }

        public static Task<Stream?> GetThumbnailStream(this StorageFile file, bool allowIcons, uint requestedSize = Representations.MaxThumbnailDimension)
        {
            // This check uses the raw ContentType, not the fallback-filled value from
            // GetContentTypeWithFallbacks.
            if (!ImageUtil.IsSupportedImage(file.ContentType, file.FileType))
            {
                return file.GetFileThumbnailStream(allowIcons, requestedSize);
            }

            return file.GetImageThumbnailStream(requestedSize);
        }

        private static async Task<Stream?> GetFileThumbnailStream(this StorageFile file, bool allowIcons,
            uint requestedSize = Representations.MaxThumbnailDimension)
        {
            // Get file thumbnail instead.
            var thumbnail = await file.GetScaledImageAsThumbnailAsync(
                ThumbnailMode.SingleItem,
                requestedSize,
                ThumbnailOptions.ResizeThumbnail);
            // Operator precedence groups this as readable && (type is Image | allowIcons), so a
            // readable thumbnail is returned when it is a real image or when icons are accepted.
            if (thumbnail is { CanRead: true } && thumbnail.Type == ThumbnailType.Image | allowIcons)
            {
                return thumbnail.AsStreamForRead();
            }

            // A refused thumbnail is disposed here because no caller receives it.
            thumbnail?.Dispose();
            return null;
        }

        private static Task<Stream?> GetImageThumbnailStream(this StorageFile file, uint requestedSize = Representations.MaxThumbnailDimension)
        {
            // The encode runs synchronously, so the file closes only after the thumbnail is
            // produced, and the task is already complete when it is returned.
            using var stream = File.OpenRead(file.Path);
            var encodeType = ImageUtil.ImageEncodeType(file.FileType);
            return Task.FromResult<Stream?>(ImageUtil.EncodeBitmapImage(stream, (int)requestedSize,
                encodeType).AsStreamForRead());
        }
    }
}

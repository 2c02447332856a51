/*
 * Checks whether a file is a supported image by content type and extension, and turns image
 * streams into decoded, downscaled, upright bitmaps. CreateBitmapImage reads the stream's metadata
 * first to choose the decode size and EXIF rotation, then decodes the same stream fully and
 * freezes the result. EncodeBitmapImage wraps that bitmap in a JPEG or PNG encoder, which
 * ImageEncodeType picks from the extension. AsStreamForRead saves the encoder into a rewound
 * memory stream.
 */
namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public static class ImageUtil
    {
        private const string OrientationQuery = "System.Photo.Orientation";
        private const string ImageContentTypePrefix = "image";

        public static bool IsSupportedImage(string contentType, string extension)
        {
            return IsImageContentType(contentType) && ImageFileExtensions.IsSupportedFileExtension(extension);
        }

        public static bool IsImageContentType(string contentType)
        {
            // A null content type is false; the prefix test ignores case, so image/png and
            // IMAGE/JPEG both pass.
            return contentType?.StartsWith(ImageContentTypePrefix, StringComparison.InvariantCultureIgnoreCase) == true;
        }

        public static EncodeType ImageEncodeType(string extension)
        {
            // The dot is trimmed and case folded, so .PNG becomes png; png, gif and ico encode as
            // PNG, and every other extension, bmp and tiff included, as JPEG. A null extension
            // throws.
            string sanitizedExtension = extension.TrimStart('.').ToLower();
            return sanitizedExtension switch
            {
                ImageFileExtensions.Png => EncodeType.Png,
                ImageFileExtensions.Gif => EncodeType.Png,
                ImageFileExtensions.Ico => EncodeType.Png,
                _ => EncodeType.Jpg
            };
        }

        public static Stream AsStreamForRead(this BitmapEncoder encoder)
        {
            Stream stream = new MemoryStream();
            encoder.Save(stream);
            // Rewound so the caller reads from the start; the caller owns and disposes the stream.
            stream.Position = 0;
            return stream;
        }

        // Based on https://stackoverflow.com/questions/857700/convert-jpg-png-images-to-a-byte-array/
        // and https://stackoverflow.com/questions/245416/resizing-bitmapimage
        public static BitmapEncoder EncodeBitmapImage(Stream inputStream, int maxDimension = 0, EncodeType encodeType = EncodeType.Jpg)
        {
            // A null result here, from a null stream or a failed decode, makes BitmapFrame.Create
            // throw.
            var sourceBitmapImage = CreateBitmapImage(inputStream, maxDimension);
            
            var outputStreamEncoder = EncodeTypeToEncoder(encodeType);
            outputStreamEncoder.Frames.Add(BitmapFrame.Create(sourceBitmapImage));

            return outputStreamEncoder;
        }

        public static BitmapImage CreateBitmapImage(Stream inputStream, int maxDimension = 0)
        {
            if (inputStream != null)
            {
                Exception decodeException = null;

                // get meta data from input stream
                var bitmapFrame = BitmapFrame.Create(inputStream);
                // BitmapFrame.Create has read from the stream, so it is rewound for the second
                // decode; the stream must be seekable.
                inputStream.Position = 0;

                // create BitmapImage
                var sourceBitmapImage = new BitmapImage();
                sourceBitmapImage.BeginInit();
                // OnLoad decodes everything during EndInit, which allows Freeze and lets the
                // caller close the stream afterwards.
                sourceBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                sourceBitmapImage.StreamSource = inputStream;
                // Only the longer side is limited and the other stays 0, so the aspect ratio
                // holds: 4000 by 3000 with maxDimension 1024 decodes to 1024 by 768, a square
                // image is limited by its width, and maxDimension 0 decodes at full size.
                sourceBitmapImage.DecodePixelWidth = DetermineDecodePixelWidth(bitmapFrame, maxDimension);
                sourceBitmapImage.DecodePixelHeight = DetermineDecodePixelHeight(bitmapFrame, maxDimension);
                // Rotation is applied during decoding, so the result is already upright for
                // orientations 3, 6 and 8.
                sourceBitmapImage.Rotation = DetermineImageRotation(bitmapFrame);

                // add DecodeFailed handler
                sourceBitmapImage.DecodeFailed += (_, e) => decodeException = e.ErrorException;
                sourceBitmapImage.EndInit();

                // if bitmap image could not be decoded then return null
                if (decodeException != null)
                {
                    // Failures reported through DecodeFailed become a null result instead of an
                    // exception.
                    return null;
                }

                sourceBitmapImage.Freeze();

                return sourceBitmapImage;
            }

            return null;
        }

        public static BitmapImage ToBitmapImage(this WriteableBitmap wbm)
        {
            // Any failure while encoding or decoding is swallowed and yields null, as does a null
            // bitmap.
            try
            {
                if (wbm != null)
                {
                    BitmapImage result = new BitmapImage();

                    // With OnLoad, the PNG data is read into the BitmapImage before the memory
                    // stream is disposed.
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(wbm));
                        encoder.Save(memoryStream);

                        result.BeginInit();
                        result.CacheOption = BitmapCacheOption.OnLoad;
                        result.StreamSource = memoryStream;
                        result.EndInit();
                        result.Freeze();

                        return result;
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private static BitmapEncoder EncodeTypeToEncoder(EncodeType encodeType)
        {
            return encodeType switch
            {
                EncodeType.Jpg => new JpegBitmapEncoder(),
                EncodeType.Png => new PngBitmapEncoder(),
                _ => throw new ArgumentOutOfRangeException(nameof(encodeType), encodeType, null)
            };
        }

        /// <summary>
        /// Width and Height are the frame's device-independent sizes, so images whose DPI differs
        /// from 96 are compared at that scale rather than in pixels.
        /// </summary>
        private static int DetermineDecodePixelWidth(ImageSource imageSource, int maxDimension)
        {
            return (imageSource.Width > maxDimension && imageSource.Width >= imageSource.Height) ? maxDimension : 0;
        }

        private static int DetermineDecodePixelHeight(ImageSource imageSource, int maxDimension)
        {
            return (imageSource.Height > maxDimension && imageSource.Height > imageSource.Width) ? maxDimension : 0;
        }

        private static Rotation DetermineImageRotation(ImageSource imageSource)
        {
            // Orientation is used only when the metadata holds it as a ushort; missing or
            // other-typed values leave the image unrotated.
            if (imageSource.Metadata is BitmapMetadata bitmapMetadata
                && bitmapMetadata.ContainsQuery(OrientationQuery)
                && bitmapMetadata.GetQuery(OrientationQuery) is ushort imageOrientation)
            {
                return OrientationToRotation(imageOrientation);
            }

            return Rotation.Rotate0;
        }

        private static Rotation OrientationToRotation(uint orientation)
        {
            return orientation switch
            {
                6 => Rotation.Rotate90,
                3 => Rotation.Rotate180,
                8 => Rotation.Rotate270,
                _ => Rotation.Rotate0
            };
        }
    }
}

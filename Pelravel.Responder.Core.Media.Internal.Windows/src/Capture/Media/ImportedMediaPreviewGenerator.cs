/*
 * Builds a preview image for a storage file and writes it to the evidence repository under the
 * item's id and the requested representation. The requested size comes from
 * GetSizeForRepresentation and the image stream from StorageFileExtensions.GetThumbnailStream.
 * Success is reported as a bool: a null stream or any exception other than cancellation is logged
 * and yields false, while cancellation propagates to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Windows.Storage;
using Windows.Storage.FileProperties;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media
{
    public class ImportedMediaPreviewGenerator : IImportedMediaPreviewGenerator
    {
        private readonly ILogger<ImportedMediaPreviewGenerator> _logger;
        private readonly IEvidenceRepository _evidenceRepository;

        public ImportedMediaPreviewGenerator(
            ILogger<ImportedMediaPreviewGenerator> logger,
            IEvidenceRepository evidenceRepository
        )
        {
            _logger = logger;
            _evidenceRepository = evidenceRepository;
        }

        public async Task<bool> TryGenerateAndStorePreview(
            StorageFile file,
            IEvidenceItem evidenceItem,
            EvidenceRepresentation representation,
            CancellationToken cancellationToken
        )
        {
            try
            {
                // await using disposes the thumbnail stream when the method exits, whether it
                // returns or throws.
                await using var thumbnail = await StorageFileExtensions.GetThumbnailStream(
                    file,
                    false,
                    GetSizeForRepresentation(representation)
                );
                // A null stream is a soft failure: it is logged and reported as false, not thrown.
                if (thumbnail is null)
                {
                    _logger.LogError(
                        "Could not generate preview for item {evidenceItemId} of type {type}",
                        evidenceItem.Id,
                        file?.FileType
                    );
                    return false;
                }

                // The token is passed to neither GetThumbnailStream nor PutAsync, so this check is
                // the only point where cancellation stops the store.
                cancellationToken.ThrowIfCancellationRequested();

                // The delegate copies the thumbnail into whatever stream the repository hands it.
                await _evidenceRepository.PutAsync(
                    representation,
                    evidenceItem.Id,
                    stream => thumbnail.CopyToAsync(stream)
                );
                return true;
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                _logger.LogError(
                    e,
                    "Error generating preview for item {evidenceItemId} of type {type}",
                    evidenceItem.Id,
                    file?.FileType
                );
                return false;
            }
        }

        /// <summary>
        /// Any representation other than Thumbnail, including Placeholder, gets the placeholder
        /// dimension.
        /// </summary>
        private static uint GetSizeForRepresentation(EvidenceRepresentation representation) =>
            representation switch
            {
                EvidenceRepresentation.Thumbnail => Representations.MaxThumbnailDimension,
                _ => Representations.MaxPlaceholderDimension
            };
    }
}

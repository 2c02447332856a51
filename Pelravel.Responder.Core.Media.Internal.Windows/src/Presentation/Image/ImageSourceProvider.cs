/*
 * Turns a stored evidence image, in the requested representation, into a bitmap image object for
 * display. It returns null when opening or decoding fails.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Image
{
    public class ImageSourceProvider : IImageSourceProvider
    {
        private readonly IEvidenceRepository _evidenceRepository;
        private readonly ILogger<ImageSourceProvider> _logger;

        public ImageSourceProvider(IEvidenceRepository evidenceRepository, ILogger<ImageSourceProvider> logger)
        {
            _evidenceRepository = evidenceRepository;
            _logger = logger;
        }

        public async Task<object?> GetImageSourceAsync(IEvidenceItem evidenceItem,
            EvidenceRepresentation representation)
        {
            try
            {
                // The stream is disposed when the method returns, so CreateBitmapImage has to
                // finish reading from it before then.
                await using var  stream = await _evidenceRepository.OpenReadStreamAsync(representation,
                    evidenceItem.Id);
                return ImageUtil.CreateBitmapImage(stream);
            }
            catch (Exception e)
            {
                // Failures are logged at Information level and become a null result instead of an
                // exception.
                _logger.LogInformation(e, "Error getting photo source");
            }

            return null;
        }
    }
}

/*
 * Builds audio players for evidence items. Each player gets its own MediaPlayer, and its source is
 * loaded in the background from the full stored representation of the item.
 */
using System.IO;
using System.Threading.Tasks;
using Windows.Media.Core;
using Windows.Media.Playback;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Presentation.Audio
{
    public class AudioPlayerFactory : IAudioPlayerFactory
    {
        private readonly IEvidenceRepository _evidenceRepository;
        private readonly IInactivityDetectionService _inactivityDetectionService;
        private readonly ILogger<AudioPlayerFactory> _logger;

        public AudioPlayerFactory(IEvidenceRepository evidenceRepository,
            IInactivityDetectionService inactivityDetectionService, ILogger<AudioPlayerFactory> logger)
        {
            _evidenceRepository = evidenceRepository;
            _inactivityDetectionService = inactivityDetectionService;
            _logger = logger;
        }

        public IAudioPlayer CreatePlayer(IEvidenceItem evidenceItem)
        {
            var player =
                new AudioPlayer(new MediaPlayer(), evidenceItem, _inactivityDetectionService, _logger);
            // Initialization is started but not awaited, so the player is returned at once while
            // its source loads. Play, Pause and Stop wait for loading to end, and load errors are
            // logged inside the player.
            player.InitializeAsync(() => CreateMediaSourceAsync(evidenceItem.Id, evidenceItem.ContentType));
            return player;
        }

        private async Task<IMediaPlaybackSource> CreateMediaSourceAsync(string id, string contentType)
        {
            // The full representation is opened and wrapped as a random-access stream, tagged with
            // the item's stored content type, which tells the platform what the data is.
            var stream = await _evidenceRepository.OpenReadStreamAsync(EvidenceRepresentation.Full, id);
            return MediaSource.CreateFromStream(stream.AsRandomAccessStream(), contentType);
        }
    }
}

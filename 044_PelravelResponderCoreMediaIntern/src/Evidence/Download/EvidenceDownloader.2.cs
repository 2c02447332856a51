using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class EvidenceDownloader : IEvidenceDownloader
    {
        private readonly IFactory<IEvidenceClient> _evidenceClientFactory;
        private readonly IFactory<IEvidenceStreamClient> _evidenceStreamClientFactory;
        private readonly IEvidenceRepository _evidenceRepository;

        public EvidenceDownloader(
            IFactory<IEvidenceClient> evidenceClientFactory,
            IFactory<IEvidenceStreamClient> evidenceStreamClientFactory,
            IEvidenceRepository evidenceRepository)
        {
            _evidenceClientFactory = evidenceClientFactory;
            _evidenceStreamClientFactory = evidenceStreamClientFactory;
            _evidenceRepository = evidenceRepository;
        }

        protected IEvidenceClient EvidenceClient => _evidenceClientFactory.Create();
        private IEvidenceStreamClient StreamClient => _evidenceStreamClientFactory.Create();

        public bool IdExists(EvidenceRepresentation representation, string id)
        {
            return _evidenceRepository.IdExists(representation, id);
        }

        public Task Download(IEvidenceItem evidenceItem, EvidenceRepresentation representation, CancellationToken cancellationToken)
        {
            return representation switch
            {
                EvidenceRepresentation.Full => DownloadFull(evidenceItem, cancellationToken),
                EvidenceRepresentation.Thumbnail => DownloadPreview(evidenceItem, cancellationToken),
                EvidenceRepresentation.Preview => DownloadPreview(evidenceItem, cancellationToken, false),
                EvidenceRepresentation.ContentLink => DownloadContentLink(evidenceItem, cancellationToken),
                _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
            };
        }

        private async Task DownloadFull(IEvidenceItem evidenceItem, CancellationToken cancellationToken)
        {
            var link = await EvidenceClient.FetchFileContentLinkAsync(evidenceItem.EvidenceId, cancellationToken);
            var contentUri = new Uri(link.ContentLink);
            await StoreAsync(
                resultStream => StreamClient.DownloadAsync(resultStream, contentUri, cancellationToken),
                EvidenceRepresentation.Full, evidenceItem);
        }

        private async Task DownloadPreview(IEvidenceItem evidenceItem, CancellationToken cancellationToken, bool isThumbnail = true)
        {
            var width = isThumbnail ? 160 : 400;
            var representation = isThumbnail ? EvidenceRepresentation.Thumbnail : EvidenceRepresentation.Preview;

            using var response = await EvidenceClient.FetchFileThumbnailAsync(evidenceItem.EvidenceId, width, cancellationToken);
            await StoreAsync(
                resultStream => response.Stream.CopyToAsync(resultStream, cancellationToken),
                representation, evidenceItem);
        }

        private async Task DownloadContentLink(IEvidenceItem evidenceItem, CancellationToken cancellationToken)
        {
            var file = await EvidenceClient.FetchFileMetadataAsync(evidenceItem.EvidenceId, cancellationToken);
            var uri = new Uri(file.ContentLink);
            evidenceItem.ContentLink = uri;
        }

        private Task StoreAsync(Func<Stream, Task> writer, EvidenceRepresentation representation, IEvidenceItem evidenceItem)
        {
            return _evidenceRepository.PutAsync(representation, evidenceItem.Id, writer);
        }

        public async Task CheckContentLinkAsync(IInternalEvidenceItem evidenceItem, CancellationToken cancellationToken)
        {
            var isValid = await StreamClient.IsUriValid(evidenceItem.ContentLink, cancellationToken);

            if (isValid)
            {
                evidenceItem.ContentLinkCheckRequired = false;
            }
            else
            {
                evidenceItem.InvalidateContentLink();
            }
        }
    }
}

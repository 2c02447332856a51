/*
 * Builds in-memory evidence items and records which of their representations are already on the
 * device. It also hands out download pending tasks through the pending-task factory. For each
 * requested representation, CreateEvidenceItem either delegates Description to the description
 * service or asks the downloader whether a stored stream exists. If one exists, it marks that
 * representation available on the item. Representations with no stored stream are left unmarked,
 * and no download is requested for them here.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Download;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Upload;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class MediaFactory : IMediaFactory
    {
        private readonly IEvidenceDownloader _evidenceDownloader;
        private readonly IEvidencePendingTaskFactory _evidencePendingTaskFactory;
        private readonly IInternalDescriptionService _descriptionService;

        public MediaFactory(IEvidenceDownloader evidenceDownloader, IEvidencePendingTaskFactory evidencePendingTaskFactory, IInternalDescriptionService descriptionService)
        {
            _evidenceDownloader = evidenceDownloader;
            _evidencePendingTaskFactory = evidencePendingTaskFactory;
            _descriptionService = descriptionService;
        }

        /// <summary>
        /// Defaults to the Full representation when the caller names none.
        /// </summary>
        public IPendingTask CreateDownloadMediaPendingTask(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation = EvidenceRepresentation.Full)
        {
            return _evidencePendingTaskFactory.CreateDownloadPendingTask(evidenceItem, representation);
        }

        public IInternalEvidenceItem CreateEvidenceItem(string id, EvidenceType evidenceType, params EvidenceRepresentation[] representations)
        {
            var evidenceItem = new EvidenceItem(id, evidenceType);

            // With an empty array the item is returned with nothing marked available. Duplicate
            // entries simply repeat the same check.
            foreach (var r in representations)
            {
                InitEvidenceFile(evidenceItem, r);
            }

            return evidenceItem;
        }


        private bool StreamRepresentationExists(IEvidenceItem evidenceItem, EvidenceRepresentation representation)
        {
            return _evidenceDownloader.IdExists(representation, evidenceItem.Id);
        }

        private void InitEvidenceFile(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation)
        {
            // A description is not a stored stream, so it goes to the description service, and the
            // early return skips the IdExists lookup.
            if (representation == EvidenceRepresentation.Description)
            {
                _descriptionService.InitializeDescription(evidenceItem);
                return;
            }

            if (StreamRepresentationExists(evidenceItem, representation))
            {
                // Only a positive lookup changes state; a missing stream is not treated as an
                // error.
                evidenceItem.NotifyRepresentationAvailable(representation);
            }
        }
    }
}

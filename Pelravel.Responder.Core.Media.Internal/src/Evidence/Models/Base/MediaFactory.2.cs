/*
 * Builds evidence items and download tasks for them. CreateEvidenceItem makes a new item and, for
 * each representation passed in, asks the downloader whether a copy already exists for the item's
 * id, marking that representation available if so. Download tasks are delegated to the
 * pending-task factory.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Download;
using EvidenceItem = Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base.EvidenceItem;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class MediaFactory : IMediaFactory
    {
        private readonly IEvidenceDownloader _evidenceDownloader;
        private readonly IEvidencePendingTaskFactory _evidencePendingTaskFactory;

        public MediaFactory(IEvidenceDownloader evidenceDownloader,
            IEvidencePendingTaskFactory evidencePendingTaskFactory)
        {
            _evidenceDownloader = evidenceDownloader;
            _evidencePendingTaskFactory = evidencePendingTaskFactory;
        }

        /// <summary>
        /// Defaults to the full representation when the caller names none.
        /// </summary>
        public Infrastructure.PendingTask.PendingTask.IPendingTask CreateDownloadMediaPendingTask(
            IInternalEvidenceItem evidenceItem,
            EvidenceRepresentation representation = EvidenceRepresentation.FullRepresentation)
        {
            return _evidencePendingTaskFactory.CreatePendingTask(evidenceItem, representation);
        }

        public IInternalEvidenceItem CreateEvidenceItem(string id, EvidenceType evidenceType,
            params EvidenceRepresentation[] representations)
        {
            IInternalEvidenceItem evidenceItem = new EvidenceItem(id, evidenceType);
            // With no representations passed, the item is returned with none marked available.
            foreach (var evidenceRepresentation in representations)
            {
                InitEvidenceFile(evidenceItem, evidenceRepresentation);
            }
            return evidenceItem;
        }
        
        private bool RepresentationExists(IEvidenceItem evidenceItem, EvidenceRepresentation representation) =>
            _evidenceDownloader.IdExists(representation, evidenceItem.Id);
        
        /// <summary>
        /// Representations the downloader doesn't find are left untouched; no download is requested
        /// for them here.
        /// </summary>
        private void InitEvidenceFile(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation)
        {
            if (RepresentationExists(evidenceItem, representation))
            {
                evidenceItem.NotifyRepresentationAvailable(representation);
            }
        }
    }
}

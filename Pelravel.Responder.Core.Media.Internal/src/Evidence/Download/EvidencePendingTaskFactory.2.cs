/*
 * Builds the download task for a representation of an evidence item and initializes it before
 * returning, so the caller gets a task already subscribed to the item's events. Full and Preview
 * share the base task class and differ only in the representation passed. Thumbnail and
 * ContentLink get their own subclasses, which fix the representation themselves.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class EvidencePendingTaskFactory : IEvidencePendingTaskFactory
    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IEvidenceDownloader _evidenceDownloader;
        public EvidencePendingTaskFactory(
            ILoggerFactory loggerFactory, IEvidenceDownloader evidenceDownloader)
        {
            _loggerFactory = loggerFactory;
            _evidenceDownloader = evidenceDownloader;
        }
        public DownloadEvidenceMediaPendingTask CreatePendingTask(IInternalEvidenceItem evidenceItem, EvidenceRepresentation representation)
        {
            // Preview, for example, yields a base task constructed with
            // EvidenceRepresentation.Preview and a logger whose category is the base class. Any
            // value not listed, such as an undefined enum value, throws
            // ArgumentOutOfRangeException before a task is created.
            DownloadEvidenceMediaPendingTask pendingTask = representation switch
            {
                EvidenceRepresentation.Full => new DownloadEvidenceMediaPendingTask(_loggerFactory.CreateLogger<DownloadEvidenceMediaPendingTask>(), _evidenceDownloader),
                EvidenceRepresentation.Thumbnail => new DownloadThumbnailPendingTask(_loggerFactory.CreateLogger<DownloadThumbnailPendingTask>(), _evidenceDownloader),
                EvidenceRepresentation.Preview => new DownloadEvidenceMediaPendingTask(
                    _loggerFactory.CreateLogger<DownloadEvidenceMediaPendingTask>(), _evidenceDownloader,
                    EvidenceRepresentation.Preview),
                EvidenceRepresentation.ContentLink => new DownloadContentLinkPendingTask(
                    _loggerFactory.CreateLogger<DownloadContentLinkPendingTask>(), _evidenceDownloader),
                _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
            };

            pendingTask.Initialize(evidenceItem);
            return pendingTask;
        }
    }
}

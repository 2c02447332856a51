/*
 * Tracks, for the full, thumbnail, placeholder and content-link representations, whether each is
 * available, has been requested and is downloading, guarding the flags with a lock supplied by the
 * owning evidence item. Mutations go through TryActionLocked, which checks a condition and applies
 * the change atomically, then DownloadRequested, RepresentationAvailable or ProgressChanged is
 * raised after the lock is released. Requests for preview representations are held back while a
 * preview is generated locally and re-announced once generation ends.
 */
using System;
using System.Linq;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class Representations : IInternalEvidenceRepresentations
    {
        public const int MaxThumbnailDimension = 160;
        public const int MaxPlaceholderDimension = 400;

        /// <summary>
        /// The three flags are independent; a representation that is requested and also available
        /// does not count as needing a download.
        /// </summary>
        private class EvidenceRepresentationStatus
        {
            public bool IsAvailable { get; set; }
            public bool IsDownloadRequested { get; set; }
            public bool IsDownloading { get; set; }
        }

        private readonly EvidenceRepresentationStatus _full;
        private readonly EvidenceRepresentationStatus _thumbnail;
        private readonly EvidenceRepresentationStatus _placeholder;
        private readonly EvidenceRepresentationStatus _contentLink;
        private bool _isPreviewGenerating;
        /// <summary>
        /// Owned by the evidence item and shared with it, so item state and representation flags
        /// change under the same lock.
        /// </summary>
        private readonly object _parentLock;

        public Representations(object parentLock)
        {
            _parentLock = parentLock;
            _full = new EvidenceRepresentationStatus();
            _thumbnail = new EvidenceRepresentationStatus();
            _placeholder = new EvidenceRepresentationStatus();
            _contentLink = new EvidenceRepresentationStatus();
        }

        public event EventHandler RepresentationAvailable;

        public bool IsPreviewGenerating
        {
            get
            {
                lock (_parentLock)
                {
                    return _isPreviewGenerating;
                }
            }
            set
            {
                bool shouldFireEvidenceDownloadRequired;
                lock (_parentLock)
                {
                    // The old value is captured so the check runs only when the flag changes to
                    // false: true to false re-checks previews, while false to true or a repeated
                    // value does nothing.
                    shouldFireEvidenceDownloadRequired = _isPreviewGenerating;
                    _isPreviewGenerating = value;
                }

                if (shouldFireEvidenceDownloadRequired != value && !_isPreviewGenerating)
                {
                    FireIfPreviewDownloadRequired();
                }
            }
        }

        /// <summary>
        /// Only clears IsDownloading and leaves IsDownloadRequested set, so the representation
        /// still counts as required; nothing fires if it wasn't downloading.
        /// </summary>
        public void NotifyDownloadError(EvidenceRepresentation representation)
        {
            if (TryActionLocked(representation, status => status.IsDownloading, status => status.IsDownloading = false))
            {
                FireProgressChanged();
            }
        }

        /// <summary>
        /// Re-announces a download when generation finishes and any preview representation is still
        /// requested but unavailable; one DownloadRequested fires however many qualify.
        /// </summary>
        private void FireIfPreviewDownloadRequired()
        {
            bool shouldFireDownloadRequested = false;
            lock (_parentLock)
            {
                var previewRepresentationStatuses = EvidenceRepresentationUtils.GetPreviewRepresentations()!
                    .Select(GetRepresentationStatusUnsafe);

                if (previewRepresentationStatuses.Any(status => status.IsDownloadRequested && !status.IsAvailable))
                {
                    shouldFireDownloadRequested = true;
                }
            }

            if (shouldFireDownloadRequested)
            {
                OnDownloadRequested();
            }
        }

        public bool IsAvailable(EvidenceRepresentation representation) =>
            GetRepresentationStatusUnsafe(representation).IsAvailable;

        public void RequestDownload(EvidenceRepresentation representation)
        {
            TrySetDownloadRequested(representation);
        }

        public void SetAvailable(EvidenceRepresentation representation)
        {
            TrySetAvailable(representation);
        }

        /// <summary>
        /// Marking available also ends downloading; a second call on an available representation
        /// raises nothing.
        /// </summary>
        private void TrySetAvailable(EvidenceRepresentation representation)
        {
            bool shouldNotifyRepresentationAvailable = TryActionLocked(representation,
                status => !status.IsAvailable,
                status =>
                {
                    status.IsAvailable = true;
                    status.IsDownloading = false;
                });
            if (shouldNotifyRepresentationAvailable)
            {
                OnRepresentationAvailable();
            }
        }

        public bool IsDownloadRequired(EvidenceRepresentation representation)
        {
            lock (_parentLock)
            {
                var status = GetRepresentationStatusUnsafe(representation);
                return IsDownloadRequired(status, representation);
            }
        }

        /// <summary>
        /// Example: a requested, unavailable thumbnail with IsPreviewGenerating true gives false if
        /// the thumbnail counts as a preview, and true once generation stops. The
        /// IsPreviewGenerating getter re-enters the lock held by the caller.
        /// </summary>
        private bool IsDownloadRequired(EvidenceRepresentationStatus status, EvidenceRepresentation representation)
        {
            return status.IsDownloadRequested && !status.IsAvailable && !IsPendingLocalGeneration();

            bool IsPendingLocalGeneration() =>
                IsPreviewGenerating && representation.IsPreviewRepresentation();
        }

        public bool IsAnyDownloadRequired()
        {
            lock (_parentLock)
            {
                return IsDownloadRequired(_full, EvidenceRepresentation.FullRepresentation)
                       || IsDownloadRequired(_thumbnail, EvidenceRepresentation.Thumbnail)
                       || IsDownloadRequired(_placeholder, EvidenceRepresentation.Placeholder)
                       || IsDownloadRequired(_contentLink, EvidenceRepresentation.ContentLink);
            }
        }

        /// <summary>
        /// A request fires only once; repeating it is silent until Reset clears the flag.
        /// </summary>
        private void TrySetDownloadRequested(EvidenceRepresentation representation)
        {
            bool shouldFireDownloadRequired = TryActionLocked(representation,
                status => !status.IsDownloadRequested,
                status => { status.IsDownloadRequested = true; });
            if (shouldFireDownloadRequired)
            {
                OnDownloadRequested();
            }
        }

        public event EventHandler DownloadRequested;

        public void SetIsDownloading(EvidenceRepresentation representation)
        {
            bool shouldNotifyProgressChanged = TryActionLocked(representation,
                status => !status.IsDownloading,
                status => status.IsDownloading = true);
            if (shouldNotifyProgressChanged)
            {
                FireProgressChanged();
            }
        }

        public bool IsDownloadingAny()
        {
            lock (_parentLock)
            {
                return _full.IsDownloading || _thumbnail.IsDownloading || _placeholder.IsDownloading ||
                       _contentLink.IsDownloading;
            }
        }

        /// <summary>
        /// Clears all three flags without raising any event.
        /// </summary>
        public void Reset(EvidenceRepresentation representation)
        {
            lock (_parentLock)
            {
                var status = GetRepresentationStatusUnsafe(representation);
                status.IsAvailable = false;
                status.IsDownloading = false;
                status.IsDownloadRequested = false;
            }
        }

        /// <summary>
        /// Callers must hold _parentLock; an enum value outside the four handled throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private EvidenceRepresentationStatus GetRepresentationStatusUnsafe(EvidenceRepresentation representation) =>
            representation switch
            {
                EvidenceRepresentation.FullRepresentation => _full,
                EvidenceRepresentation.Thumbnail => _thumbnail,
                EvidenceRepresentation.Placeholder => _placeholder,
                EvidenceRepresentation.ContentLink => _contentLink,
                _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
            };

        /// <summary>
        /// Returns whether the action ran, so callers can raise events after leaving the lock.
        /// </summary>
        private bool TryActionLocked(EvidenceRepresentation representation,
            Func<EvidenceRepresentationStatus, bool> condition, Action<EvidenceRepresentationStatus> action)
        {
            lock (_parentLock)
            {
                var status = GetRepresentationStatusUnsafe(representation);
                if (condition.Invoke(status))
                {
                    action.Invoke(status);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Both DownloadRequested and RepresentationAvailable are followed by ProgressChanged, so
        /// progress subscribers also hear of requests and arrivals, not just downloading changes.
        /// </summary>
        private void OnDownloadRequested()
        {
            DownloadRequested?.Invoke(this, EventArgs.Empty);
            FireProgressChanged();
        }

        private void OnRepresentationAvailable()
        {
            RepresentationAvailable?.Invoke(this, EventArgs.Empty);
            FireProgressChanged();
        }

        public event EventHandler ProgressChanged;

        private void FireProgressChanged()
        {
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/*
 * Tracks, for one evidence item, which representations are available, requested or downloading. It
 * also tracks whether previews are being generated locally. Every flag is read and written under a
 * lock shared with the parent item. Mutations go through TryActionLocked, so events fire only when
 * a flag actually changed, and they are raised after the lock is released. DownloadRequested and
 * RepresentationAvailable are each followed by ProgressChanged.
 */
using Pelravel.Responder.Core.Media.Evidence;
using System;
using System.Linq;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models.Base
{
    public class Representations : IInternalEvidenceRepresentations
    {
        public const int MaxThumbnailDimension = 160;
        public const int MaxPlaceholderDimension = 400;

        /// <summary>
        /// Holds the three flags kept per representation; one instance exists for each of the five
        /// representation kinds.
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
        private readonly EvidenceRepresentationStatus _description;
        /// <summary>
        /// While true, download requests for preview representations are held back, because local
        /// generation is expected to produce them.
        /// </summary>
        private bool _isPreviewGenerating;
        /// <summary>
        /// Lock owned by the parent item, so these flags stay consistent with the parent's other
        /// state.
        /// </summary>
        private readonly object _parentLock;

        public event EventHandler RepresentationAvailable;
        public event EventHandler DownloadRequested;
        public event EventHandler ProgressChanged;

        public Representations(object parentLock)
        {
            _parentLock = parentLock;
            _full = new EvidenceRepresentationStatus();
            _thumbnail = new EvidenceRepresentationStatus();
            _placeholder = new EvidenceRepresentationStatus();
            _contentLink = new EvidenceRepresentationStatus();
            _description = new EvidenceRepresentationStatus();
        }

        public bool IsPreviewGenerating
        {
            get { lock (_parentLock) { return _isPreviewGenerating; } }
            // Acts only on a change from true to false. At that point, preview requests that were
            // held back during generation are re-checked and may raise DownloadRequested.
            set
            {
                bool changed;
                lock (_parentLock) { changed = _isPreviewGenerating != value; _isPreviewGenerating = value; }
                if (changed && !_isPreviewGenerating)
                {
                    FireIfPreviewDownloadRequired();
                }
            }
        }

        /// <summary>
        /// Clears only IsDownloading and keeps IsDownloadRequested, so the request stays
        /// outstanding. ProgressChanged fires only if a download was actually marked as in
        /// progress.
        /// </summary>
        public void NotifyDownloadError(EvidenceRepresentation representation)
        {
            var changed = TryActionLocked(representation, 
                status => status.IsDownloading,
                status =>
                {
                    status.IsDownloading = false;
                });

            if (changed)
            {
                FireProgressChanged();
            }
        }

        private void FireIfPreviewDownloadRequired()
        {
            var previewDownloadRequired = false;
            lock (_parentLock)
            {
                // Looks for any preview representation that was requested but is still not
                // available. For example, a thumbnail requested during generation that generation
                // did not produce.
                previewDownloadRequired = EvidenceRepresentationUtils.GetPreviewRepresentations().Select(GetRepresentationStatusUnsafe).Any(status => status.IsDownloadRequested && !status.IsAvailable);
            }

            if (previewDownloadRequired)
                OnDownloadRequested();
        }

        public bool IsAvailable(EvidenceRepresentation representation)
        {
            return GetRepresentationStatusUnsafe(representation).IsAvailable;
        }


        public void RequestDownload(EvidenceRepresentation representation, DownloadPriority priority = DownloadPriority.UserRequested)
        {
            TrySetDownloadRequested(representation);
        }

        public void SetAvailable(EvidenceRepresentation representation)
        {
            TrySetAvailable(representation);
        }

        /// <summary>
        /// Marking an item available also ends any download in progress. A second call finds
        /// IsAvailable already true and raises no event. IsDownloadRequested is left as it is.
        /// </summary>
        private void TrySetAvailable(EvidenceRepresentation representation)
        {
            var changed = TryActionLocked(representation, status => !status.IsAvailable, status =>
            {
                status.IsAvailable = true;
                status.IsDownloading = false;
            });

            if (changed)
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
        /// A download is needed when the representation is requested, not yet available and not
        /// awaiting local generation. For example, a requested, unavailable thumbnail returns false
        /// while previews are generating and true once generation stops.
        /// </summary>
        private bool IsDownloadRequired(EvidenceRepresentationStatus status, EvidenceRepresentation representation)
        {
            bool IsPendingLocalGeneration()
            {
                // Reads IsPreviewGenerating, which takes the lock again; this works from inside
                // the caller's lock because C# locks are reentrant on the same thread.
                return IsPreviewGenerating && representation.IsPreviewRepresentation();
            }

            return status.IsDownloadRequested && !status.IsAvailable && !IsPendingLocalGeneration();
        }

        public bool IsAnyDownloadRequired()
        {
            lock (_parentLock)
            {
                return IsDownloadRequired(_full, EvidenceRepresentation.Full)
                       || IsDownloadRequired(_thumbnail, EvidenceRepresentation.Thumbnail)
                       || IsDownloadRequired(_placeholder, EvidenceRepresentation.Placeholder)
                       || IsDownloadRequired(_contentLink, EvidenceRepresentation.ContentLink)
                       || IsDownloadRequired(_description, EvidenceRepresentation.Description);
            }
        }

        private void TrySetDownloadRequested(EvidenceRepresentation representation)
        {
            // Only the first request raises DownloadRequested; repeated requests do nothing until
            // Reset clears the flag.
            var changed = TryActionLocked(representation, status => !status.IsDownloadRequested, status => status.IsDownloadRequested = true);

            if (changed)
            {
                OnDownloadRequested();
            }
        }

        public void SetIsDownloading(EvidenceRepresentation representation)
        {
            var changed = TryActionLocked(representation, status => !status.IsDownloading, status => status.IsDownloading = true);

            if (changed)
            {
                FireProgressChanged();
            }
        }

        public bool IsDownloadingAny()
        {
            lock (_parentLock)
            {
                // Description is not included, so a description download never makes this return
                // true.
                return _full.IsDownloading ||
                       _thumbnail.IsDownloading ||
                       _placeholder.IsDownloading ||
                       _contentLink.IsDownloading;
            }
        }

        /// <summary>
        /// Clears all three flags at once and raises no events.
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

        private EvidenceRepresentationStatus GetRepresentationStatusUnsafe(EvidenceRepresentation representation)
        {
            // Any enum value outside the five known kinds throws ArgumentOutOfRangeException.
            return representation switch
            {
                EvidenceRepresentation.Full => _full,
                EvidenceRepresentation.Thumbnail => _thumbnail,
                EvidenceRepresentation.Placeholder => _placeholder,
                EvidenceRepresentation.ContentLink => _contentLink,
                EvidenceRepresentation.Description => _description,
                _ => throw new ArgumentOutOfRangeException(nameof(representation), representation, null)
            };
        }

        /// <summary>
        /// Tests the condition and applies the action as one atomic step under the lock. It returns
        /// whether the action ran, so callers raise events only on a real change and outside the
        /// lock.
        /// </summary>
        private bool TryActionLocked(EvidenceRepresentation representation, Func<EvidenceRepresentationStatus, bool> condition, Action<EvidenceRepresentationStatus> action)
        {
            lock (_parentLock)
            {
                var status = GetRepresentationStatusUnsafe(representation);

                if (condition(status))
                {
                    action(status);
                    return true;
                }

                return false;
            }
        }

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

        private void FireProgressChanged()
        {
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

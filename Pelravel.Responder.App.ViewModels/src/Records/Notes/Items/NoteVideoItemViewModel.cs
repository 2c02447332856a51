/*
 * Presents a video note for playback. The constructor builds placeholder and thumbnail image
 * sources, a playback position and a media source from the evidence item, and subscribes to the
 * dialog region so that opening a dialog stops playback. VideoSource is rebuilt whenever the
 * status changes, so it follows the evidence's current content link. Play and Pause only set
 * State. Destroy undoes the subscription and tears down both image sources, so it must be called
 * when the view model is dropped.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Image;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items
{
    public class NoteVideoItemViewModel : BaseDurationMediaNoteItemViewModel<IMediaNoteItem>
    {
        private MediaPlaybackInfo _playbackInfo;
        private bool _hasError;

        private MediaSource _videoSource;
        private ImageSourceViewModel _placeholderSource;
        private ImageSourceViewModel _thumbnailSource;

        public NoteVideoItemViewModel(ILogger<NoteVideoItemViewModel> logger,
            IUiContext uiContext,
            IMediaNoteItem item,
            IImageSourceProvider imageSourceProvider) : base(logger, uiContext, item)
        {
            var evidenceItem = item.EvidenceItem;

            _placeholderSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, _uiContext, EvidenceRepresentation.Placeholder);
            _thumbnailSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, _uiContext, EvidenceRepresentation.Thumbnail);

            // Starts from the evidence duration, using zero when the duration is null, together
            // with a zero position.
            _playbackInfo = new MediaPlaybackInfo(evidenceItem.Duration ?? TimeSpan.Zero, TimeSpan.Zero);
            // This handler keeps the view model reachable from the dialog region until Destroy
            // removes it.
            _uiContext.DialogService.Region.DialogOpened += RegionOnDialogOpened;

            // Built once here from the initial content link, and replaced in OnStatusChanged.
            _videoSource = new MediaSource(evidenceItem.ContentLink, MediaSourceType.Unknown);
        }

        public ImageSourceViewModel PlaceholderSource
        {
            get => _placeholderSource;
            private set => SetProperty(ref _placeholderSource, value);
        }

        public ImageSourceViewModel ThumbnailSource
        {
            get => _thumbnailSource;
            private set => SetProperty(ref _thumbnailSource, value);
        }

        /// <summary>
        /// Only a Playing state is reset to None; a video that is already stopped is left as it is.
        /// </summary>
        private void RegionOnDialogOpened(object sender, IDialog e)
        {
            // Stop the video if displayed in main video note detail view
            if (State == NoteItemAudioVideoState.Playing)
            {
                State = NoteItemAudioVideoState.None;
            }
        }
        
        public MediaPlaybackInfo PlaybackInfo
        {
            get => _playbackInfo;
            set => SetProperty(ref _playbackInfo, value);
        }

        public bool HasError
        {
            get => _hasError;
            set
            {
                // SetProperty returns true only on a real change, so the evidence is flagged for a
                // link check only when HasError goes from false to true; clearing the error never
                // unsets the flag.
                if (SetProperty(ref _hasError, value) && value)
                {
                    EvidenceItem.ContentLinkCheckRequired = true;
                }
            }
        }

        protected override void OnStatusChanged()
        {
            base.OnStatusChanged();
            
            // Runs after the base handling and reads ContentLink again, then assigns through the
            // setter so bound players receive the new source.
            VideoSource = new MediaSource(EvidenceItem.ContentLink, MediaSourceType.Unknown);
        }

        public MediaSource VideoSource
        {
            get
            {
                // Every read of this getter asks the evidence item for its raw content, so each
                // binding read repeats the request.
                EvidenceItem.RequestRepresentation(EvidenceRepresentation.ContentLink);
                return _videoSource;
            }
            private set => SetProperty(ref _videoSource, value);
        }

        public override void Play() => State = NoteItemAudioVideoState.Playing;
        public override void Pause() => State = NoteItemAudioVideoState.None;

        /// <summary>
        /// Unsubscribes first so that a dialog opening during teardown cannot change State. It then
        /// destroys the image sources and clears them through the setters so bindings see null, and
        /// runs base cleanup last.
        /// </summary>
        public override void Destroy()
        {
            _uiContext.DialogService.Region.DialogOpened -= RegionOnDialogOpened;
            PlaceholderSource?.Destroy();
            PlaceholderSource = null;
            ThumbnailSource?.Destroy();
            ThumbnailSource = null;
            base.Destroy();
        }
    }
}

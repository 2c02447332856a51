/*
 * Video note item view model that adds placeholder and thumbnail image sources, playback info
 * seeded from the evidence duration, and a video URI taken from the evidence item's content link.
 * Playing and pausing only set the inherited State, and any dialog opening in the UI's dialog
 * region resets a playing video's State to None. Reading VideoSource asks the evidence item for
 * its content representation, and each status change re-reads the content link. Destroy detaches
 * the dialog handler and destroys both image sources.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Image;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class NoteVideoItemViewModel : BaseDurationMediaNoteItemViewModel<IMediaNoteItem>
{
    /// <summary>
    /// Kept so Destroy can unsubscribe from the same dialog region it subscribed to.
    /// </summary>
    private readonly IUiContext _uiContext;

    private MediaPlaybackInfo _playbackInfo;
    private bool _hasError;
    private Uri _videoSource;
    private ImageSourceViewModel _placeholderSource;
    private ImageSourceViewModel _thumbnailSource;

    public NoteVideoItemViewModel(IMediaNoteItem item, IImageSourceProvider imageSourceProvider, IUiContext uiContext)
        : base(item, uiContext)
    {
        _uiContext = uiContext;

        var evidenceItem = item.EvidenceItem;
        _placeholderSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, _uiContext, EvidenceRepresentation.Placeholder);
        _thumbnailSource = new ImageSourceViewModel(evidenceItem, imageSourceProvider, _uiContext, EvidenceRepresentation.Thumbnail);
        
        // A missing duration becomes TimeSpan.Zero.
        _playbackInfo = new MediaPlaybackInfo(evidenceItem.Duration ?? TimeSpan.Zero, TimeSpan.Zero);

        _uiContext.DialogService.Region.DialogOpened += RegionOnDialogOpened;

        // The initial link is assigned to the field directly, so no change notification is raised
        // during construction.
        _videoSource = evidenceItem.ContentLink;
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

    private void RegionOnDialogOpened(object sender, Infrastructure.ViewModels.Navigation.IDialog e)
    {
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
            // Only a change to true sets the flag. Setting false, or true again, leaves
            // ContentLinkCheckRequired untouched.
            if (SetProperty(ref _hasError, value) && value)
            {
                // If error, mark content link as required next status update
                EvidenceItem.ContentLinkCheckRequired = true;
            }
        }
    }

    protected override void OnStatusChanged()
    {
        base.OnStatusChanged();

        // The link goes through the property setter so bindings refresh when the link changes
        // after a status update.
        VideoSource = EvidenceItem.ContentLink;
    }

    public Uri VideoSource
    {
        get
        {
            // Every read, including each binding read, requests the content representation before
            // returning the cached link.
            EvidenceItem.RequestRepresentation(EvidenceRepresentation.Content);

            return _videoSource;
        }
        private set => SetProperty(ref _videoSource, value);
    }

    public override void Play()
    {
        State = NoteItemAudioVideoState.Playing;
    }

    public override void Pause()
    {
        State = NoteItemAudioVideoState.None;
    }

    public override void Destroy()
    {
        // The dialog handler is removed first so a dialog opened during teardown no longer changes
        // State.
        _uiContext.DialogService.Region.DialogOpened -= RegionOnDialogOpened;

        PlaceholderSource?.Destroy();
        PlaceholderSource = null;
        ThumbnailSource?.Destroy();
        ThumbnailSource = null;

        base.Destroy();
    }
}

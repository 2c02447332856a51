/*
 * Presents a video evidence item with placeholder and thumbnail images, playback info built from
 * the item's duration, and a media source built from the item's content link. Initialize sets
 * these up and subscribes to dialog openings. The UpdateState override rebuilds the video source,
 * and every read of VideoSource requests the playback file. Play and Pause only set State, and
 * opening a dialog stops playback. Destroy detaches the dialog handler and destroys the image
 * sources.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Image;
using Pelravel.Responder.Core.Media.Presentation.Image;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class EvidenceItemVideoViewModel : BaseDurationEvidenceItemViewModel
{
    private readonly IImageSourceProvider _imageSourceProvider;

    private MediaPlaybackInfo _playbackInfo;
    private bool _hasError;
    private MediaSource _videoSource;

    public EvidenceItemVideoViewModel(ILogger<EvidenceItemVideoViewModel> logger, IUiContext uiContext,
        IImageSourceProvider imageSourceProvider) 
        : base(logger, uiContext)
    {
        _imageSourceProvider = imageSourceProvider;
    }

    public override void Initialize(IEvidenceItem model, IEvidenceItemInfo evidenceItemInfo)
    {
        base.Initialize(model, evidenceItemInfo);

        // A null duration falls back to TimeSpan.Zero.
        PlaybackInfo =
            new MediaPlaybackInfo(model.Duration ?? TimeSpan.Zero, TimeSpan.Zero);
        
        // Images exist on disk already 
        PlaceholderSource = CreateImageSourceViewModel(EvidenceRepresentation.Placeholder);
        ThumbnailSource = CreateImageSourceViewModel(EvidenceRepresentation.Thumbnail);

        _uiContext.DialogService.Region.DialogOpened += RegionOnDialogOpened;
        
        // The first source is built from the current ContentLink; UpdateState rebuilds it later.
        UpdateVideoSource();
    }
    
    public ImageSourceViewModel PlaceholderSource { get; private set;}
    
    public ImageSourceViewModel ThumbnailSource { get; private set;}
    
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
            // Only a change to true marks the content link for checking. Setting the value back to
            // false leaves that mark in place.
            if (SetProperty(ref _hasError, value))
            {
                if (value)
                {
                    EvidenceItem.ContentLinkCheckRequired = true;
                }
            }
        }
    }

    public MediaSource VideoSource
    {
        get
        {
            // This getter has a side effect: every read, for example by a binding, requests the
            // playback representation at normal priority. Setting the source in Initialize does
            // not request it.
            EvidenceItem.RequestRepresentation(EvidenceRepresentation.Full, DownloadPriority.UserRequested);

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
        // Pause sets the state back to None; there is no separate paused state.
        State = NoteItemAudioVideoState.None;
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        // The base state update runs first, then the source is rebuilt from the current
        // ContentLink, so a changed link reaches the player.
        UpdateVideoSource();
    }

    private void UpdateVideoSource()
    {
        VideoSource = new MediaSource(EvidenceItem.ContentLink);
    }

    private void RegionOnDialogOpened(object sender, IDialog e)
    {
        // If a dialog was opened, stop playing, as the video player may obscure it on some platforms
        if (State == NoteItemAudioVideoState.Playing)
        {
            State = NoteItemAudioVideoState.None;
        }
    }

    private ImageSourceViewModel CreateImageSourceViewModel(EvidenceRepresentation representation)
    {
        return new ImageSourceViewModel(EvidenceItem, _imageSourceProvider, _uiContext, representation);
    }

    public override void Destroy()
    {
        base.Destroy();

        // Detaching the handler stops a destroyed view model from reacting to later dialogs.
        _uiContext.DialogService.Region.DialogOpened -= RegionOnDialogOpened;

        PlaceholderSource?.Destroy();
        PlaceholderSource = null;

        ThumbnailSource?.Destroy();
        ThumbnailSource = null;
    }
}

/*
 * Shared state for the media dialog shown in the bottom bar region. It turns playback and record
 * messages from the messenger into navigation to MediaDialogViewModel. It tracks whether playing
 * or recording is under way and derives CanPlay and CanRecord from recording alone. It also
 * watches the workspace region, whether it exists at construction or is added later, and closes a
 * record-type dialog that has not started recording when the workspace navigates. Destroy detaches
 * the messenger and region handlers.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.ViewModels.Messages;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public class MediaDialogState : ViewModelBase, IDestructible
{
    private readonly IUiContext _uiContext;

    public MediaDialogState(IUiContext uiContext)
    {
        _uiContext = uiContext;
        _uiContext.Messenger.Subscribe<MediaPlaybackMessage>(OnMediaPlaybackRequested);
        _uiContext.Messenger.Subscribe<MediaRecordMessage>(OnMediaRecordRequested);

        _uiContext.NavigationService.RegionCollection.RegionAdded += RegionCollectionOnRegionAdded;
        _uiContext.NavigationService.RegionCollection.RegionRemoved += RegionCollectionOnRegionRemoved;
        // Covers a workspace region that already exists at construction; RegionAdded handles one
        // registered afterwards.
        CheckWorkspaceRegion();
        Reset();

    }

    /// <summary>
    /// Both flags depend only on IsRecording, so playing does not block either action.
    /// </summary>
    public bool CanPlay => !IsRecording;

    public bool CanRecord => !IsRecording;

    private bool _isPlaying;
    public bool IsPlaying
    {
        get => _isPlaying;
        set
        {
            // A change to either flag re-raises CanPlay and CanRecord so bound controls
            // re-evaluate.
            if (SetProperty(ref _isPlaying, value)) RaisePropertyChanges();
        }
    }

    private bool _isRecording;
    public bool IsRecording
    {
        get => _isRecording;
        set
        {
            if (SetProperty(ref _isRecording, value)) RaisePropertyChanges();
        }
    }
    /// <summary>
    /// Set from outside this class; WorkspaceRegionOnNavigated reads it to decide whether to close
    /// the open dialog.
    /// </summary>
    private MediaDialogType _dialogType;
    public MediaDialogType DialogType
    {
        get => _dialogType;
        set => SetProperty(ref _dialogType, value);
    }
    
    private void RaisePropertyChanges()
    {
        RaisePropertyChanged(nameof(CanPlay));
        RaisePropertyChanged(nameof(CanRecord));
    }

    private void CheckWorkspaceRegion()
    {
        if (_uiContext.NavigationService.RegionCollection.ContainsRegionByName("WorkspaceRegion"))
        {
            _uiContext.NavigationService.RegionCollection["WorkspaceRegion"].Navigated += WorkspaceRegionOnNavigated;
        }
    }

    private void RegionCollectionOnRegionRemoved(object sender, IRegion region)
    {
        // Detaching on removal keeps a removed region from holding this handler.
        if (region.Name == "WorkspaceRegion")
        {
            region.Navigated -= WorkspaceRegionOnNavigated;
        }
    }

    private void RegionCollectionOnRegionAdded(object sender, IRegion region)
    {
        if (region.Name == "WorkspaceRegion")
        {
            region.Navigated += WorkspaceRegionOnNavigated;
        }
    }

    private void OnMediaPlaybackRequested(MediaPlaybackMessage message)
    {
        // Any evidence type other than Video opens the audio player.
        var mediaType = message.Item.EvidenceType == EvidenceType.Video ? MediaDialogType.Video : MediaDialogType.Audio;
        // The dialog receives the chosen type and the original message under these fixed key
        // names.
        var navigationParameter = new NavigationParameters { { "MediaDialogType", mediaType }, 
                                                             { "MediaDialogMessage", message} };
        
        _uiContext.NavigationService.NavigateAsync<MediaDialogViewModel>("BottomBarRegion", navigationParameter);
    }

    private void OnMediaRecordRequested(MediaRecordMessage message)
    {
        // Example: a Video request opens VideoRecord, while Audio or any other type opens
        // AudioRecord.
        var mediaType = message.EvidenceType == EvidenceType.Video ? MediaDialogType.VideoRecord : MediaDialogType.AudioRecord;
        var navigationParameter = new NavigationParameters { { "MediaDialogType", mediaType }, 
                                                             { "MediaDialogMessage", message} };

        _uiContext.NavigationService.NavigateAsync<MediaDialogViewModel>("BottomBarRegion", navigationParameter);
    }

    private void WorkspaceRegionOnNavigated(object sender, NavigationEventArgs e)
    {
        // The null-conditional tolerates a null bottom bar region, and nothing happens unless its
        // current view is a media dialog.
        if (_uiContext.NavigationService.RegionCollection["BottomBarRegion"]?.Current is MediaDialogViewModel mediaDialogViewModel)
        {
            // An idle record dialog is closed on workspace navigation, while a playback dialog or
            // a recording in progress stays open.
            if (IsRecordingDialogType(DialogType) && !IsRecording)
            {
                mediaDialogViewModel.Close();
            }
        }
    }

    private static bool IsRecordingDialogType(MediaDialogType mediaDialogType)
    {
        return mediaDialogType is MediaDialogType.VideoRecord or MediaDialogType.AudioRecord;
    }

    public void Reset()
    {
        // Each setter raises CanPlay and CanRecord changes only when its flag actually flips.
        IsPlaying = false;
        IsRecording = false;
    }

    public void Destroy()
    {
        _uiContext.Messenger.Unsubscribe<MediaPlaybackMessage>(OnMediaPlaybackRequested);
        _uiContext.Messenger.Unsubscribe<MediaRecordMessage>(OnMediaRecordRequested);
        _uiContext.NavigationService.RegionCollection.RegionAdded -= RegionCollectionOnRegionAdded;
        _uiContext.NavigationService.RegionCollection.RegionRemoved -= RegionCollectionOnRegionRemoved;
        // Guarded because the workspace region may already be gone, in which case
        // RegionCollectionOnRegionRemoved has detached the handler.
        if (_uiContext.NavigationService.RegionCollection.ContainsRegionByName("WorkspaceRegion"))
        {
            _uiContext.NavigationService.RegionCollection["WorkspaceRegion"].Navigated -= WorkspaceRegionOnNavigated;
        }
    }
}

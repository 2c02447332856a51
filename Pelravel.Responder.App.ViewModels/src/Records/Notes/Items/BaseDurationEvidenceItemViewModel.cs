/*
 * Adds media behaviour to an evidence item view model for recordings that have a length:
 * availability, duration, selection and a combined recording, playing or downloading state. Play
 * and Pause publish playback messages for this item and its info through the messenger, and Stop
 * publishes a stop-recording message for the item's evidence type. The base class's event-driven
 * UpdateState is extended to raise the media properties and recompute State and IsSelected from
 * the evidence item.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.ViewModels.Records.Messages;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public abstract class BaseDurationEvidenceItemViewModel : BaseEvidenceItemViewModel, IDurationEvidenceItemViewModel
{ 
    protected BaseDurationEvidenceItemViewModel(ILogger<BaseDurationEvidenceItemViewModel> logger, IUiContext uiContext) 
        : base(logger, uiContext)
    {
    }

    public bool IsAvailable
    {
        get
        {
            // Every read of IsAvailable, including each read through CanPlay, requests the
            // playback representation at low priority before checking whether it is available.
            Request();
            return EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Full);
        }
    }

    public NoteItemAudioVideoState State
    {
        get => _state;
        set
        {
            // IsRecording is derived from State, so it is raised only when State actually changes.
            if(SetProperty(ref _state, value))
                RaisePropertyChanged(nameof(IsRecording));
        }
    }

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public bool IsRecording => State == NoteItemAudioVideoState.Recording;

    public TimeSpan? Duration => EvidenceItem.Duration;

    public bool CanPlay => IsAvailable;
    public ICommand PlayCommand => _playCommand ??= CreateCommand(UserAction.AudioPlay, Play);
    public ICommand PauseCommand => _pauseCommand ??= CreateCommand(UserAction.AudioPause, Pause);
    public ICommand StopCommand => _stopCommand ??= CreateCommand(UserAction.AudioStop, Stop);
    
    public virtual void Play()
    {
        _uiContext.Messenger.Publish(new MediaPlaybackMessage(EvidenceItem, EvidenceItemInfo, MediaPlaybackAction.Play));
    }

    public virtual void Pause()
    {
        _uiContext.Messenger.Publish(new MediaPlaybackMessage(EvidenceItem, EvidenceItemInfo, MediaPlaybackAction.Pause));
    }
    
    /// <summary>
    /// Stops any recording of this item's evidence type rather than playback of this particular
    /// item.
    /// </summary>
    private void Stop()
    {
        _uiContext.Messenger.Publish(MediaRecordMessage.Stop(EvidenceItem.EvidenceType));
    }

    public void Request()
    {
        EvidenceItem.RequestRepresentation(EvidenceRepresentation.Full, DownloadPriority.Background);
    }
    
    protected override void UpdateState()
    {
        base.UpdateState();
        RaisePropertyChanged(nameof(IsAvailable));
        RaisePropertyChanged(nameof(Duration));
        RaisePropertyChanged(nameof(CanPlay));

        // Recording takes priority over everything else, then playing, then an in-progress
        // download of any representation; an item that is neither recording, playing nor
        // downloading maps to None.
        State = EvidenceItem.State switch
        {
            EvidenceState.Capturing => NoteItemAudioVideoState.Recording,
            _ => EvidenceItem.IsPlaying switch
            {
                true => NoteItemAudioVideoState.Playing,
                false => EvidenceItem.RepresentationsIsDownloadingAny() ? NoteItemAudioVideoState.Downloading : NoteItemAudioVideoState.None,
            }
        };
        IsSelected = EvidenceItem.IsSelected;
    }

    #region Data 
    
    private ActionCommandBase _playCommand;
    private ActionCommandBase _pauseCommand;
    private ActionCommandBase _stopCommand;

    private NoteItemAudioVideoState _state;
    private bool _isSelected;
    
    #endregion
}

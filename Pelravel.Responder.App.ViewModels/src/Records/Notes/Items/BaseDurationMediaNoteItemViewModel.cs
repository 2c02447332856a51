/*
 * Turns an evidence item with a duration into bindable playback state and commands. The
 * constructor subscribes to the evidence item's representation, metadata and state events. Each of
 * those events queues OnStatusChanged through the dispatch service, and by default that reruns
 * UpdateState to recompute State and IsSelected and to re-announce availability and duration. Play
 * and Pause publish playback messages for the note item, while Stop publishes a record-stop
 * message for the evidence type. Destroy must be called to detach the three event handlers before
 * base cleanup runs.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Messages;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// Base class for all <see cref="NoteItemViewModel.ItemType"/> types that possess a duration.
/// </summary>
public abstract class BaseDurationMediaNoteItemViewModel<T> : BaseMediaNoteItemViewModel<T>, IDurationNoteItemViewModel
    where T : IMediaNoteItem
{
    NoteItemAudioVideoState _state;
    bool _isSelected;

    ActionCommandBase _playCommand;
    ActionCommandBase _pauseCommand;
    ActionCommandBase _stopCommand;

    /// <summary>
    /// The base constructor has already run here, so EvidenceItem resolves through the stored note
    /// item before the handlers are attached. UpdateState then sets the initial State without
    /// waiting for an event.
    /// </summary>
    protected BaseDurationMediaNoteItemViewModel(ILogger<BaseDurationMediaNoteItemViewModel<T>> logger, IUiContext uiContext, T item) : base(logger, uiContext, item)
    {
        //Subscribe to status changes for this entry
        EvidenceItem.EvidenceRepresentations.RepresentationAvailable += OnStatusChanged;
        EvidenceItem.MetaDataChanged += OnStatusChanged;
        EvidenceItem.StateChanged += OnStatusChanged;

        //Update our initial state
        UpdateState();
    }

    /// <summary>
    /// Check if this item has had its media downloaded. 
    /// If not attempt to download.
    /// </summary>
    public bool IsAvailable
    {
        // Reading this property has a side effect: every read asks for the original
        // representation, including each read made through CanPlay.
        get
        {
            Request();
            return EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Full);
        }
    }

    public NoteItemAudioVideoState State
    {
        get => _state; 
        set
        {
            if (SetProperty(ref _state, value))
            {
                RaisePropertyChanged(nameof(IsRecording));
            }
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

    #region Commands

    /// <summary>
    /// Each command is created on first access and cached in its field, so later reads return the
    /// same instance.
    /// </summary>
    public ICommand PlayCommand => _playCommand ??= CreateCommand(UserAction.PlayAudio, Play, null, true);
    public ICommand PauseCommand => _pauseCommand ??= CreateCommand(UserAction.PauseAudio, Pause, null, true);
    public ICommand StopCommand => _stopCommand ??= CreateCommand(UserAction.StopAudio, Stop, null, true);

    #endregion

    public virtual void Play()
    {
        UiContext.Messenger.Publish(new MediaPlaybackMessage(EvidenceItem, null, MediaPlaybackAction.Play));
    }

    public virtual void Pause()
    {
        UiContext.Messenger.Publish(new MediaPlaybackMessage(EvidenceItem, null, MediaPlaybackAction.Pause));
    }

    void Stop()
    {
        UiContext.Messenger.Publish(MediaRecordMessage.Stop(EvidenceItem.EvidenceType));
    }

    /// <summary>
    /// Queues the refresh through DispatchService.InvokeAsync instead of running it inline on the
    /// thread that raised the evidence event.
    /// </summary>
    void OnStatusChanged(object sender, EventArgs e)
    {
        UiContext.DispatchService.InvokeAsync(OnStatusChanged);
    }

    protected virtual void OnStatusChanged()
    {
        UpdateState();
    }

    /// <summary>
    /// Recording takes precedence over everything else. Otherwise a downloaded original gives
    /// Playing or None depending on IsPlaying, and a missing original gives Downloading. For example,
    /// an item whose original has not arrived yet becomes Downloading even if IsPlaying is true.
    /// </summary>
    void UpdateState()
    {
        RaisePropertyChanged(nameof(IsAvailable));
        RaisePropertyChanged(nameof(Duration));
        RaisePropertyChanged(nameof(CanPlay));

        //State calc
        if(EvidenceItem.State == EvidenceState.Capturing)
        {
            State = NoteItemAudioVideoState.Recording;
        }
        else
        {
            var isPlaying = EvidenceItem.IsPlaying;
            State = EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Full)
                ? isPlaying ? NoteItemAudioVideoState.Playing : NoteItemAudioVideoState.None
                : NoteItemAudioVideoState.Downloading;
        }

        IsSelected = EvidenceItem.IsSelected;
    }

    public void Request()
    {
        EvidenceItem.RequestRepresentation(EvidenceRepresentation.Full);
    }

    public override void Destroy()
    {
        if(EvidenceItem is not null)
        {
            EvidenceItem.EvidenceRepresentations.RepresentationAvailable -= OnStatusChanged;
            EvidenceItem.MetaDataChanged -= OnStatusChanged;
            EvidenceItem.StateChanged -= OnStatusChanged;
        }
        
        base.Destroy();
    }
}

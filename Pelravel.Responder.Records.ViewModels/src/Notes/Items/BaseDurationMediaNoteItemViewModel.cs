/*
 * Exposes a media note item that has a duration as a bindable view model. It derives a playback or
 * recording State from the underlying evidence item. Play, Pause and Stop do not act on the media
 * themselves; each one publishes a message on the UI messenger. The constructor subscribes to
 * three evidence events, and each of them is routed through the dispatcher into UpdateState, which
 * re-raises every derived property. Destroy must be called to detach those handlers from the
 * evidence item.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Messages;
using Pelravel.Responder.Records.ViewModels.Services;


namespace Pelravel.Responder.Records.ViewModels.Notes.Items
{
    public abstract class BaseDurationMediaNoteItemViewModel<T> : BaseMediaNoteItemViewModel<T>, IDurationNoteItemViewModel where T : IMediaNoteItem
    {
        private NoteItemAudioVideoState _state;
        private bool _isSelected;
        private ActionCommand _playCommand;
        private ActionCommand _pauseCommand;
        private ActionCommand _stopCommand;

        protected BaseDurationMediaNoteItemViewModel(T item, IUiContext uiContext) : base(item, uiContext)
        {
            // All three subscriptions share one handler, and Destroy removes exactly these three,
            // so any event added here also needs a matching removal there.
            EvidenceItem.EvidenceRepresentations.RepresentationAvailable += OnStatusChanged;
            EvidenceItem.MetaDataChanged += OnStatusChanged;
            EvidenceItem.StateChanged += OnStatusChanged;

            // Runs one sync at construction so State, IsSelected and the availability
            // notifications are correct before any evidence event arrives.
            UpdateState();
        }
   
        #region IDurationNoteItemViewModel implementation

        public bool IsAvailable
        {
            get
            {
                // Every read asks the evidence item for its original representation. A binding
                // that re-reads IsAvailable, or CanPlay which returns it, issues another request
                // each time UpdateState raises these properties.
                Request();
                return EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Original);
            }
        }

        public NoteItemAudioVideoState State
        {
            get { return _state; }
            set
            {
                // IsRecording is computed from State, so its notification is raised only when
                // SetProperty reports that State actually changed.
                if (SetProperty(ref _state, value))
                {
                    RaisePropertyChanged(nameof(IsRecording));
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsRecording => State == NoteItemAudioVideoState.Recording;

        public TimeSpan? Duration => EvidenceItem.Duration;

        public bool CanPlay => IsAvailable;

        public ActionCommand PlayCommand => _playCommand ?? (_playCommand = new ActionCommand(Play));

        public ActionCommand PauseCommand => _pauseCommand ?? (_pauseCommand = new ActionCommand(Pause));

        public ActionCommand StopCommand => _stopCommand ?? (_stopCommand = new ActionCommand(Stop));


        public virtual void Play()
        {
            // The message carries the typed note item, and whichever subscriber receives it
            // performs the playback; Pause below follows the same pattern.
            UiContext.Messenger.Publish(new MediaPlaybackMessage(MediaEntryItem, MediaPlaybackAction.Play));
        }

        public virtual void Pause()
        {
            UiContext.Messenger.Publish(new MediaPlaybackMessage(MediaEntryItem, MediaPlaybackAction.Pause));
        }

        private void Stop()
        {
            // Unlike Play and Pause, this publishes a record-stop message identified only by the
            // evidence type, not by this item.
            UiContext.Messenger.Publish(MediaRecordMessage.Stop(EvidenceItem.EvidenceType));
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            // Evidence events are marshalled through the dispatch service so that UpdateState and
            // its property notifications run on the UI context.
            UiContext.DispatchService.InvokeAsync(OnStatusChanged);
        }

        protected virtual void OnStatusChanged()
        {
            UpdateState();
        }

        private void UpdateState()
        {
            RaisePropertyChanged(nameof(IsAvailable));
            RaisePropertyChanged(nameof(Duration));
            RaisePropertyChanged(nameof(CanPlay));
            // Recording takes precedence over everything else. Otherwise, with the original
            // representation available, IsPlaying true gives Playing and false gives Inactive.
            // When the original is not yet available the state is Loading, whatever IsPlaying
            // says.
            if (EvidenceItem.State == EvidenceState.Recording)
            {
                State = NoteItemAudioVideoState.Recording;
            }
            else
            {
                var isPlaying = EvidenceItem.IsPlaying;
                State = EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Original)
                            ? isPlaying ? NoteItemAudioVideoState.Playing : NoteItemAudioVideoState.Inactive
                            : NoteItemAudioVideoState.Loading;
            }
            // Selection is mirrored from the evidence item on every update, so a value set
            // directly on this view model is overwritten by the next status event.
            IsSelected = EvidenceItem.IsSelected;
        }

        public void Request()
        {
            EvidenceItem.RequestRepresentation(EvidenceRepresentation.Original);
        }

        #endregion

        #region Implementation of IDestructible

        public override void Destroy()
        {
            // The handlers are removed before base.Destroy, which destroys the info panel.
            if (EvidenceItem != null)
            {
                EvidenceItem.EvidenceRepresentations.RepresentationAvailable -= OnStatusChanged;
                EvidenceItem.MetaDataChanged -= OnStatusChanged;
                EvidenceItem.StateChanged -= OnStatusChanged;
            }
            base.Destroy();
        }

        #endregion
    }
}

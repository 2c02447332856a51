/*
 * Manages playback of one audio note item in a dialog, holding at most one audio player at a time.
 * Open swaps in a new item: it tears down the previous player and its subscriptions, marks the new
 * evidence item selected, and creates the player once the item's original representation exists,
 * either straight away or later when the representation-available event fires and is dispatched to
 * the UI thread. The player's state, position and duration events drive IsPlaying and
 * PlaybackInfo, and the playing flag is copied into the shared MediaDialogState. All four commands
 * are gated on CanPlay and re-evaluated whenever the item or player changes. OnClosed marks the
 * dialog closed before destroying the item, so a late dispatched creation does nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Media;
using System;

namespace Pelravel.Responder.Records.ViewModels.Notes.Audio
{
    public class AudioPlayerDialogViewModel : BaseMediaDialogViewModel
    {
        #region Fields

        private readonly IAudioPlayerFactory _audioPlayerFactory;
        /// <summary>
        /// Shared dialog state that receives a copy of IsPlaying on every change.
        /// </summary>
        private readonly MediaDialogState _audioDialogState;
        private readonly IUiContext _uiContext;

        private IMediaNoteItem? _item;
        private Items.MediaNoteItemInfo? _itemInfo;
        /// <summary>
        /// Stays null until the item's original representation is available, so every use is
        /// guarded by a null check or CanPlay.
        /// </summary>
        private IAudioPlayer? _player;
        /// <summary>
        /// Set by OnClosed and cleared by Open; CreatePlayer checks it so a dispatched call that
        /// arrives after closing creates no player.
        /// </summary>
        private bool _isClosed;
        private bool _isPlaying;
        private MediaPlaybackInfo _playbackInfo;

        private ActionCommand? _pauseCommand;
        private ActionCommand? _playCommand;
        private ActionCommand? _togglePlayCommand;
        private ActionCommand? _stopCommand;

        #endregion

        #region Properties

        public bool IsPlaying
        {
            get { return _isPlaying; }
            private set
            {
                // SetProperty returns true only when the value differs, so OnIsPlayingChanged runs
                // only on real transitions, not on every repeated state event.
                if (SetProperty(ref _isPlaying, value))
                {
                    OnIsPlayingChanged();
                }
            }
        }

        public MediaPlaybackInfo PlaybackInfo
        {
            get { return _playbackInfo; }
            set
            {
                // Writes from the view seek the player. UpdatePlaybackInfoFromPlayer sets the
                // field directly instead of using this setter, so refreshing from the player never
                // seeks it back.
                if (SetProperty(ref _playbackInfo, value))
                {
                    _player!.Position = _playbackInfo.Position;
                }
            }
        }

        public IEvidenceItem EvidenceItem
        {
            // Dereferences _item, so it is only valid between Open and DestroyCurrentItem.
            get { return _item!.EvidenceItem; }
        }

        public MediaNoteItemInfo? ItemInfo
        {
            get { return _itemInfo; }
            set { SetProperty(ref _itemInfo, value); }
        }

        #endregion

        public AudioPlayerDialogViewModel(
            IAudioPlayerFactory audioPlayerFactory,
            MediaDialogState audioDialogState,
            IUiContext uiContext)
        {
            _audioPlayerFactory = audioPlayerFactory;
            _audioDialogState = audioDialogState;
            _uiContext = uiContext;
            _playbackInfo = MediaPlaybackInfo.Default;
        }

        #region Commands

        public ActionCommand PauseCommand
        {
            // Each command is created on first access and then cached; all of them share CanPlay
            // as their can-execute check.
            get { return _pauseCommand ??= new ActionCommand(Pause, CanPlay); }
        }

        public ActionCommand PlayCommand
        {
            get { return _playCommand ??= new ActionCommand(Play, CanPlay); }
        }

        public ActionCommand TogglePlayCommand
        {
            get { return _togglePlayCommand ??= new ActionCommand(TogglePlay, CanPlay); }
        }

        public ActionCommand StopCommand
        {
            get { return _stopCommand ??= new ActionCommand(Stop, CanPlay); }
        }

        #endregion

        public void Open(IMediaNoteItem item)
        {
            _isClosed = false;

            // Reopening the same item keeps its player and position, and only clears the closed
            // flag. After OnClosed, _item is null, so any item is rebuilt.
            if (!Equals(_item, item))
            {
                // Disposes the old player and detaches its handlers before any field is replaced.
                DestroyCurrentItem();

                _item = item;
                ItemInfo = new MediaNoteItemInfo(_uiContext, _item);
                EvidenceItem.SetIsSelected(true);
                // Subscribing before CreatePlayer means a representation that arrives after the
                // availability check still triggers creation.
                EvidenceItem.EvidenceRepresentations.RepresentationAvailable += AudioEvidenceItemOnRepresentationAvailable;
                CreatePlayer();
                // Resets PlaybackInfo to Default when CreatePlayer found no original
                // representation yet.
                UpdatePlaybackInfoFromPlayer();
                RaiseCommandChanges();
            }
        }

        private void AudioEvidenceItemOnRepresentationAvailable(object? sender, EventArgs e)
        {
            // Post to UI so listeners on the UI thread can respond to any changes, and to ensure
            // that when this event is raised from another thread, the audio player is created on the UI
            // thread as it should be.
            _uiContext.DispatchService.InvokeAsync(CreatePlayer);
        }

        private void CreatePlayer()
        {
            // The _player == null check turns repeated availability events into no-ops once a
            // player exists.
            if (!_isClosed && _item != null && _player == null && EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Original))
            {
                _player = _audioPlayerFactory.CreatePlayer(EvidenceItem);
                _player.StateChanged += PlayerOnStateChanged;
                _player.PositionChanged += PlayerOnPositionChanged;
                _player.DurationChanged += PlayerOnDurationChanged;
                UpdatePlaybackInfoFromPlayer();
                RaiseCommandChanges();
            }
        }

        private void PlayerOnStateChanged(object? sender, AudioPlayerState e)
        {
            // Only the Playing state counts as playing; any other state, such as paused or
            // stopped, sets the flag to false.
            IsPlaying = _player != null && e == AudioPlayerState.Playing;
        }

        private void PlayerOnPositionChanged(object? sender, TimeSpan e)
        {
            UpdatePlaybackInfoFromPlayer();
        }

        private void PlayerOnDurationChanged(object? sender, TimeSpan e)
        {
            UpdatePlaybackInfoFromPlayer();
        }

        private void OnIsPlayingChanged()
        {
            _audioDialogState.IsPlaying = IsPlaying;
            // Refreshes position and duration so the display matches the new play state.
            UpdatePlaybackInfoFromPlayer();
        }

        #region Playback

        public bool CanPlay()
        {
            return _item != null && _player != null && EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Original);
        }

        public void Play()
        {
            if (CanPlay())
            {
                _player!.Play();
            }
        }

        public void Pause()
        {
            if (CanPlay())
            {
                _player!.Pause();
            }
        }

        private void TogglePlay()
        {
            // Relies on IsPlaying as reported by player events, so the choice follows the last
            // state the player raised.
            if (IsPlaying)
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        public void Stop()
        {
            if (CanPlay())
            {
                _player!.Stop();
            }
        }

        private void UpdatePlaybackInfoFromPlayer()
        {
            // For example, a player with a 2:00 duration at position 0:30 yields info (2:00,
            // 0:30); with no player it yields Default.
            _playbackInfo = _player != null ? new MediaPlaybackInfo(_player.Duration, _player.Position) : MediaPlaybackInfo.Default;
            RaisePropertyChanged(nameof(PlaybackInfo));
        }

        #endregion

        private void RaiseCommandChanges()
        {
            PlayCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
            TogglePlayCommand.RaiseCanExecuteChanged();
            StopCommand.RaiseCanExecuteChanged();
        }

        #region Destroy Current Item

        private void DestroyCurrentItem()
        {
            // Runs first so the shared dialog state is cleared even when no player exists.
            IsPlaying = false;

            if (_player != null)
            {
                _player.StateChanged -= PlayerOnStateChanged;
                _player.PositionChanged -= PlayerOnPositionChanged;
                _player.DurationChanged -= PlayerOnDurationChanged;
                // Handlers are removed before disposal so no event from the disposed player
                // reaches this view model.
                _player.Dispose();
                _player = null;
            }

            if (_item != null)
            {
                EvidenceItem.EvidenceRepresentations.RepresentationAvailable -= AudioEvidenceItemOnRepresentationAvailable;
                EvidenceItem.SetIsSelected(false);
                // Open always sets _itemInfo together with _item, so it is non-null here.
                _itemInfo!.Destroy();
                _itemInfo = null;
                _item = null;
            }

            // Commands now report disabled because CanPlay needs both an item and a player.
            RaiseCommandChanges();
        }

        #endregion

        public bool IsPlayingItem(string deletedItemId)
        {
            // Returns false when no item is open, so callers can test any id without checking
            // first.
            return _item != null && _item.Id == deletedItemId;
        }

        public override void OnClosed()
        {
            base.OnClosed();
            // The flag is set before destruction so that a CreatePlayer call still queued on the
            // dispatcher finds the dialog closed.
            _isClosed = true;
            DestroyCurrentItem();
        }
    }
}

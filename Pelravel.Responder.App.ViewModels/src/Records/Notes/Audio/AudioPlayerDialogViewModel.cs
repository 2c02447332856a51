/*
 * Plays back the audio of one evidence item in a dialog. Open replaces the current item and
 * subscribes to the item's representation-available event. It then tries to build a player, which
 * can only happen once the original representation is present. The player's state, position and
 * duration events feed IsPlaying and PlaybackInfo, and IsPlaying is mirrored into the shared
 * MediaDialogState. The commands are enabled by CanPlay and are re-queried whenever a player is
 * created or torn down. OnClosed sets _isClosed before teardown, so a representation that arrives
 * late cannot bring a player back.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Presentation.Audio;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Media;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Threading;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Audio;

/// <summary>
/// The viewmodel for the dialog that plays back an audio evidence item.
/// </summary>
public class AudioPlayerDialogViewModel : BaseMediaDialogViewModel
{
    private readonly IAudioPlayerFactory _audioPlayerFactory;
    private readonly MediaDialogState _audioDialogState;
    private IEvidenceItemInfo _itemInfo;
    private IAudioPlayer _player;
    /// <summary>
    /// Set by OnClosed and cleared by Open; while set, CreatePlayer returns without building a
    /// player.
    /// </summary>
    private bool _isClosed;
    private bool _isPlaying;
    /// <summary>
    /// Backing field for PlaybackInfo. UpdatePlaybackInfoFromPlayer writes it directly, so a
    /// refresh from the player never goes through the setter and never seeks the player to its own
    /// position.
    /// </summary>
    private MediaPlaybackInfo _playbackInfo;
    private ActionCommandBase _pauseCommand;
    private ActionCommandBase _playCommand;
    private ActionCommandBase _togglePlayCommand;
    private ActionCommandBase _stopCommand;

    /// <summary>
    /// Creates a new <see cref="AudioPlayerDialogViewModel"/>.
    /// </summary>
    public AudioPlayerDialogViewModel(ILogger<AudioPlayerDialogViewModel> logger, IAudioPlayerFactory audioPlayerFactory, MediaDialogState audioDialogState, IUiContext uiContext) : base(logger, uiContext)
    {
        _audioPlayerFactory = audioPlayerFactory;
        _audioDialogState = audioDialogState;
        _playbackInfo = MediaPlaybackInfo.Default;
    }

    /// <summary>
    /// Gets the evidence item currently opened.
    /// </summary>
    public IEvidenceItem EvidenceItem { get; private set; }

    /// <summary>
    /// Gets the display information of the evidence item currently opened.
    /// </summary>
    public IEvidenceItemInfo EvidenceItemInfo
    {
        get => _itemInfo;
        private set => SetProperty(ref _itemInfo, value, nameof(EvidenceItemInfo));
    }

    /// <summary>
    /// Gets a value indicating whether audio is currently playing.
    /// </summary>
    public bool IsPlaying
    {
        get => _isPlaying;
        private set
        {
            if (SetProperty(ref _isPlaying, value, nameof(IsPlaying)))
            {
                OnIsPlayingChanged();
            }
        }
    }

    /// <summary>
    /// Gets or sets the playback duration and position; setting it seeks the player.
    /// </summary>
    public MediaPlaybackInfo PlaybackInfo
    {
        get => _playbackInfo;
        set
        {
            // The player seeks only when the value actually changed and a player exists; before
            // the player is created, the value is just stored.
            if (SetProperty(ref _playbackInfo, value, nameof(PlaybackInfo)) && _player != null)
            {
                _player.Position = _playbackInfo.Position;
            }
        }
    }

    /// <summary>
    /// Each command is built on first read and enabled by CanPlay, and the current evidence item is
    /// added as an extra scope; commands never read keep a null field, which RaiseCommandChanges
    /// skips.
    /// </summary>
    public ICommand PauseCommand => _pauseCommand ??= CreateCommand(UserAction.PauseAudio, Pause, CanPlay, true)
        .WithAdditionalScopes(s => s.EvidenceItem(EvidenceItem));

    public ICommand PlayCommand => _playCommand ??= CreateCommand(UserAction.PlayAudio, Play, CanPlay, true)
        .WithAdditionalScopes(s => s.EvidenceItem(EvidenceItem));

    public ICommand TogglePlayCommand => _togglePlayCommand ??= CreateCommand(UserAction.TogglePlayAudio, TogglePlay, CanPlay, true)
        .WithAdditionalScopes(s => s.EvidenceItem(EvidenceItem));

    public ICommand StopCommand => _stopCommand ??= CreateCommand(UserAction.StopAudio, Stop, CanPlay, true)
        .WithAdditionalScopes(s => s.EvidenceItem(EvidenceItem));

    /// <summary>
    /// Opens the given <paramref name="item"/> for playback, replacing any item opened before.
    /// </summary>
    public void Open(IEvidenceItem item, IEvidenceItemInfo evidenceItemInfo)
    {
        _isClosed = false;
        // Reopening the same item with equal info only clears _isClosed and keeps the existing
        // player and position; any difference tears down the old item first.
        if (!Equals(EvidenceItem, item) || !Equals(EvidenceItemInfo, evidenceItemInfo))
        {
            DestroyCurrentItem();
            EvidenceItemInfo = evidenceItemInfo;
            EvidenceItem = item;
            EvidenceItem.SetIsSelected(true);
            // The subscription is made before CreatePlayer, so if the original representation has
            // to be downloaded, its arrival calls CreatePlayer again.
            EvidenceItem.EvidenceRepresentations.RepresentationAvailable += AudioEvidenceItemOnRepresentationAvailable;
            CreatePlayer();
            // When no player could be created yet, this resets PlaybackInfo to
            // MediaPlaybackInfo.Default.
            UpdatePlaybackInfoFromPlayer();
            RaiseCommandChanges();
        }
    }

    private void AudioEvidenceItemOnRepresentationAvailable(object sender, EventArgs e)
    {
        // CreatePlayer is queued on the UI context's dispatcher with no cancellation; its own
        // _isClosed and null checks cover a dialog closed or cleared before it runs.
        _uiContext.DispatchService.InvokeAsync(CreatePlayer, CancellationToken.None);
    }

    private void CreatePlayer()
    {
        if (_isClosed || EvidenceItem == null)
        {
            return;
        }

        // When the original representation is missing, a high-priority download is requested and
        // nothing else happens; the representation-available handler re-enters here later.
        if (!EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Full))
        {
            EvidenceItem.RequestRepresentation(EvidenceRepresentation.Full, DownloadPriority.UserRequested);
            return;
        }

        // Repeated calls, such as a second representation event, do nothing once a player exists.
        if (_player == null)
        {
            _player = _audioPlayerFactory.CreatePlayer(EvidenceItem);
            _player.StateChanged += PlayerOnStateChanged;
            _player.PositionChanged += PlayerOnPositionChanged;
            _player.DurationChanged += PlayerOnDurationChanged;
            UpdatePlaybackInfoFromPlayer();
            RaiseCommandChanges();
        }
    }

    private void PlayerOnStateChanged(object sender, AudioPlayerState e)
    {
        // Any state other than Playing, for example paused or stopped, counts as not playing.
        IsPlaying = _player != null && e == AudioPlayerState.Playing;
    }

    private void PlayerOnPositionChanged(object sender, TimeSpan e)
    {
        UpdatePlaybackInfoFromPlayer();
    }

    private void PlayerOnDurationChanged(object sender, TimeSpan e)
    {
        UpdatePlaybackInfoFromPlayer();
    }

    private void OnIsPlayingChanged()
    {
        // Pushes the flag into the shared dialog state, then refreshes duration and position from
        // the player.
        _audioDialogState.IsPlaying = IsPlaying;
        UpdatePlaybackInfoFromPlayer();
    }

    public bool CanPlay()
    {
        return EvidenceItem != null && _player != null && EvidenceItem.RepresentationAvailable(EvidenceRepresentation.Full);
    }

    public void Play()
    {
        if (CanPlay())
        {
            _player.Play();
        }
    }

    public void Pause()
    {
        if (CanPlay())
        {
            _player.Pause();
        }
    }

    private void TogglePlay()
    {
        // The choice follows IsPlaying, which tracks the player's StateChanged events, not the
        // command that ran last.
        if (IsPlaying)
        {
            Pause();
            return;
        }

        Play();
    }

    public void Stop()
    {
        if (CanPlay())
        {
            _player.Stop();
        }
    }

    private void UpdatePlaybackInfoFromPlayer()
    {
        // Raising the change by hand instead of using the setter keeps a refresh from seeking the
        // player.
        _playbackInfo = _player != null ? new MediaPlaybackInfo(_player.Duration, _player.Position) : MediaPlaybackInfo.Default;
        RaisePropertyChanged(nameof(PlaybackInfo));
    }

    private void RaiseCommandChanges()
    {
        _playCommand?.RaiseCanExecuteChanged();
        _pauseCommand?.RaiseCanExecuteChanged();
        _togglePlayCommand?.RaiseCanExecuteChanged();
        _stopCommand?.RaiseCanExecuteChanged();
    }

    private void DestroyCurrentItem()
    {
        // Sets IsPlaying to false first, so the shared dialog state is told playback stopped even
        // though the player is about to be disposed.
        IsPlaying = false;
        if (_player != null)
        {
            // Handlers are detached before Dispose, so events raised while the player shuts down
            // do not reach this view model.
            _player.StateChanged -= PlayerOnStateChanged;
            _player.PositionChanged -= PlayerOnPositionChanged;
            _player.DurationChanged -= PlayerOnDurationChanged;
            _player.Dispose();
            _player = null;
        }

        if (EvidenceItem != null)
        {
            EvidenceItem.EvidenceRepresentations.RepresentationAvailable -= AudioEvidenceItemOnRepresentationAvailable;
            EvidenceItem.SetIsSelected(false);
            // The info is destroyed and cleared through the field, so no change notification for
            // EvidenceItemInfo is raised here.
            _itemInfo?.Destroy();
            _itemInfo = null;
            EvidenceItem = null;
        }

        IEvidenceItemInfo itemInfo = EvidenceItemInfo;
        if (itemInfo != null)
        {
            itemInfo.IsOpen = false;
        }

        RaiseCommandChanges();
    }

    /// <summary>
    /// Returns whether the item with the given id is the one currently opened.
    /// </summary>
    public bool IsPlayingItem(string deletedItemId)
    {
        // Compares by id only; returns false when nothing is open.
        return EvidenceItem != null && EvidenceItem.Id == deletedItemId;
    }

    /// <inheritdoc/>
    public override void OnClosed()
    {
        base.OnClosed();
        // Set after the base close and before teardown, so a CreatePlayer already queued on the
        // dispatcher returns without creating a player.
        _isClosed = true;
        DestroyCurrentItem();
    }
}

/*
 * Holds shared state for the media popup and turns media requests into navigation. It listens on
 * the messenger for playback, record and close messages. Playback and record messages become a
 * navigation to MediaDialogViewModel in the bottom bar region, carrying the dialog type and the
 * original message. The open dialog is closed on request, and also whenever the login state
 * changes. IsPlaying and IsRecording are set by other code, while CanPlay and CanRecord derive
 * from IsRecording and are re-raised when either flag changes. MediaDialogViewModel writes
 * DialogType and calls Reset when it is destroyed.
 */
using System;
using JetBrains.Annotations;
using Pelravel.Responder.App.ViewModels.Records.Messages;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public class MediaDialogState : BaseViewModel
    {
        private readonly IUiContext _uiContext;
        private readonly ILoginManager _loginManager;

        private bool _isPlaying;
        private bool _isRecording;
        private MediaDialogType _mediaDialogType;

        public MediaDialogState(IUiContext uiContext, ILoginManager loginManager)
        {
            _uiContext = uiContext;
            _loginManager = loginManager;
            // The login handler and the three messenger subscriptions are registered here and are
            // not removed anywhere in this class.
            _loginManager.StateChanged += LoginManagerOnStateChanged;

            _uiContext.Messenger.Subscribe<MediaPlaybackMessage>(OnMediaPlaybackRequested);
            _uiContext.Messenger.Subscribe<MediaRecordMessage>(OnMediaRecordRequested);
            _uiContext.Messenger.Subscribe<MediaCloseDialogMessage>(OnMediaCloseDialogRequested);
            // On a new instance both flags are already false, so SetProperty returns false and no
            // notifications are raised.
            Reset();
        }

        /// <summary>
        /// Both CanPlay and CanRecord depend only on IsRecording, so playback does not block
        /// recording or further playback.
        /// </summary>
        [UsedImplicitly]
        public bool CanPlay => !IsRecording;

        [UsedImplicitly]
        public bool CanRecord => !IsRecording;

        public bool IsPlaying
        {
            get => _isPlaying;
            set
            {
                if (SetProperty(ref _isPlaying, value))
                {
                    // Re-raised on either flag because bindings to CanPlay and CanRecord get no
                    // notification of their own.
                    RaisePropertyChanges();
                }
            }
        }

        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                if (SetProperty(ref _isRecording, value))
                {
                    RaisePropertyChanges();
                }
            }
        }

        public MediaDialogType DialogType
        {
            get => _mediaDialogType;
            set => SetProperty(ref _mediaDialogType, value);
        }

        private void RaisePropertyChanges()
        {
            RaisePropertyChanged(nameof(CanPlay));
            RaisePropertyChanged(nameof(CanRecord));
        }

        private void OnMediaPlaybackRequested(MediaPlaybackMessage message)
        {
            // Any non-audio item maps to VideoPlayer, which MediaDialogViewModel answers by
            // closing at once.
            var navigationMode = message.Item.EvidenceType == EvidenceType.Audio
                ? MediaDialogType.AudioPlayer
                : MediaDialogType.VideoPlayer;
            var args = new NavigationParameters
            {
                ["MediaDialogType"] = navigationMode,
                ["MediaDialogMessage"] = message
            };
            // The navigation task is not awaited, so this handler returns before the dialog
            // appears.
            _uiContext.NavigationService.NavigateAsync<MediaDialogViewModel>("BottomBarRegion", args);
        }

        private void OnMediaRecordRequested(MediaRecordMessage message)
        {
            var navigationMode = message.EvidenceType == EvidenceType.Audio
                ? MediaDialogType.AudioRecorder
                : MediaDialogType.VideoRecorder;
            var args = new NavigationParameters
            {
                ["MediaDialogType"] = navigationMode,
                ["MediaDialogMessage"] = message
            };
            _uiContext.NavigationService.NavigateAsync<MediaDialogViewModel>("BottomBarRegion", args);
        }

        private void OnMediaCloseDialogRequested(MediaCloseDialogMessage message)
        {
            if (message.ShouldCloseIfNotActive)
            {
                CloseIfNotActive();
            }
            else
            {
                CloseDialog();
            }
        }

        private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            // Routes the close through the dispatch service without waiting for it, whatever the
            // new login state is.
            _uiContext.DispatchService.InvokeAsync(CloseDialog);
        }

        private void CloseIfNotActive()
        {
            var dialog = GetDialog();
            // Closes only a recorder dialog that is not recording. For example, an idle
            // AudioRecorder closes, while an active recording or any player stays open.
            if (dialog != null && IsRecordingDialogType(DialogType) && !IsRecording)
            {
                dialog.Close();
            }
        }

        private void CloseDialog()
        {
            var dialog = GetDialog();
            dialog?.Close();
        }
        
        private MediaDialogViewModel GetDialog()
        {
            var region = _uiContext.NavigationService.RegionCollection["BottomBarRegion"];
            // The cast yields null when some other view is current in the region, and the
            // null-conditional covers a region that is absent.
            return region?.Current as MediaDialogViewModel;
        }

        private static bool IsRecordingDialogType(MediaDialogType mediaDialogType)
        {
            return mediaDialogType is MediaDialogType.AudioRecorder or MediaDialogType.VideoRecorder;
        }

        /// <summary>
        /// Called from the constructor and from MediaDialogViewModel.Destroy; it leaves DialogType
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            IsPlaying = false;
            IsRecording = false;
        }
    }
}

/*
 * Hosts one of three media panels in a navigation region: the audio recorder, the video recorder
 * or the audio player. It routes the request message it was opened with to that panel.
 * OnNavigatedTo reads the dialog type and the message from the parameters, records the type in the
 * shared MediaDialogState, and selects the panel. It then tells the panel to open, to stop
 * recording, or to play, pause or stop. Replacing the selected panel calls OnClosed on the old
 * one. Close clears the region, and Destroy unsubscribes, resets the shared state and closes all
 * three panels.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Audio;
using Pelravel.Responder.App.ViewModels.Records.Notes.Video;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

using System.Windows.Input;

using System;
using Pelravel.Responder.App.ViewModels.Records.Messages;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public class MediaDialogViewModel : BaseNavigationViewModel
    {
        private readonly AudioPlayerDialogViewModel _audioPlayerDialog;
        private readonly RecordAudioDialogViewModel _recordAudioDialog;
        private readonly RecordVideoDialogViewModel _recordVideoDialog;
        private readonly MediaDialogState _dialogState;
        private readonly IMessenger _messenger;

        private ICommand _closeCommand;
        private BaseMediaDialogViewModel _selectedDialog;

        public MediaDialogViewModel(AudioPlayerDialogViewModel audioPlayerDialog,
            RecordAudioDialogViewModel recordAudioDialog, RecordVideoDialogViewModel recordVideoDialog,
            MediaDialogState dialogState, ILogger<MediaDialogViewModel> logger, IMessenger messenger, IUiContext uiContext)
            : base(logger, uiContext)
        {
            _audioPlayerDialog = audioPlayerDialog;
            _recordAudioDialog = recordAudioDialog;
            _recordVideoDialog = recordVideoDialog;
            _dialogState = dialogState;
            _messenger = messenger;

            // Stays subscribed until Destroy unsubscribes the same handler.
            _messenger.Subscribe<MediaDeleteMessage>(OnMediaDeleted);
        }

        private void OnMediaDeleted(MediaDeleteMessage message)
        {
            // Only the audio player is checked, so deleting an item while a recorder is shown
            // leaves the dialog open.
            if (_audioPlayerDialog.IsPlayingItem(message.DeletedItemId))
            {
                Close();
            }
        }

        public BaseMediaDialogViewModel SelectedDialog
        {
            get => _selectedDialog;
            private set
            {
                // The old panel is captured before the swap so it can be closed afterwards.
                // Selecting the same panel again makes SetProperty return false, so that panel is
                // not closed.
                var oldItem = _selectedDialog;
                if (SetProperty(ref _selectedDialog, value))
                {
                    OnSelectedDialogChanged(oldItem);
                }
            }
        }

        public ICommand CloseCommand => _closeCommand ??= CreateCommand(UserAction.CloseMediaDialog, Close);

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            var navigationMode = p.Get<MediaDialogType>("MediaDialogType");
            // Stored before routing so that MediaDialogState's close-if-not-active check sees the
            // current type.
            _dialogState.DialogType = navigationMode;
            switch (navigationMode)
            {
                case MediaDialogType.AudioRecorder:
                    SelectedDialog = _recordAudioDialog;
                    // For recorder types the message under this key is a MediaRecordMessage, and
                    // for the player it is a MediaPlaybackMessage; MediaDialogState builds both.
                    OnMediaRecordRequested(_recordAudioDialog, p.Get<MediaRecordMessage>("MediaDialogMessage"));
                    break;
                case MediaDialogType.VideoRecorder:
                    SelectedDialog = _recordVideoDialog;
                    OnMediaRecordRequested(_recordVideoDialog, p.Get<MediaRecordMessage>("MediaDialogMessage"));
                    break;
                case MediaDialogType.AudioPlayer:
                    SelectedDialog = _audioPlayerDialog;
                    OnAudioPlaybackRequested(p.Get<MediaPlaybackMessage>("MediaDialogMessage"));
                    break;
                case MediaDialogType.VideoPlayer:
                    // Video playback has no panel here, so navigating with this type just clears
                    // the region.
                    Close();
                    break;
                default:
                    // Thrown for any dialog type value not listed above.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OnSelectedDialogChanged(BaseMediaDialogViewModel oldItem)
        {
            oldItem?.OnClosed();
        }

        private void OnAudioPlaybackRequested(MediaPlaybackMessage message)
        {
            // A non-audio item leaves the player selected but does not open it or act on it.
            if (message.Item.EvidenceType == EvidenceType.Audio)
            {
                // Opens the item before the action is applied, so Play, Pause or Stop act on this
                // item.
                _audioPlayerDialog.Open(message.Item, message.ParentInfo);
                
                switch (message.Action)
                {
                    case MediaPlaybackAction.Play:
                        _audioPlayerDialog.Play();
                        break;
                    case MediaPlaybackAction.Pause:
                        _audioPlayerDialog.Pause();
                        break;
                    case MediaPlaybackAction.Stop:
                        _audioPlayerDialog.Stop();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        private void OnMediaRecordRequested(RecordMediaDialogViewModel recordMediaDialog, MediaRecordMessage message)
        {
            // Stop goes straight to the panel without Open. Start opens it for the message's note.
            switch (message.RecordAction)
            {
                case MediaRecordAction.Stop:
                    recordMediaDialog.StopRecording();
                    break;
                case MediaRecordAction.Start:
                    recordMediaDialog.Open(message.Note);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Close()
        {
            // Removes this view from the region that MediaDialogState looks up to find the open
            // dialog.
            Region.ClearRegion();
        }

        public override void Destroy()
        {
            base.Destroy();
            
            _messenger.Unsubscribe<MediaDeleteMessage>(OnMediaDeleted);
            // Setting null first runs OnClosed on the currently selected panel through
            // OnSelectedDialogChanged, before all three panels are closed below.
            SelectedDialog = null;
            // Clears IsPlaying and IsRecording, so CanPlay and CanRecord become true again.
            _dialogState.Reset();
            _audioPlayerDialog.OnClosed();
            _recordAudioDialog.OnClosed();
            _recordVideoDialog.OnClosed();
        }
    }
}

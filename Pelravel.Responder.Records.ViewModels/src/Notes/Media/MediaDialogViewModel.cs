/*
 * Hosts one of three media sub-dialogs (audio player, audio recorder, video recorder) inside a
 * navigation region. It picks the sub-dialog from the "MediaDialogType" navigation parameter and
 * forwards the accompanying message to it. Changing SelectedDialog calls OnClosed on the
 * sub-dialog it replaces. A MediaDeleteMessage subscription clears the region when the audio
 * player holds the deleted item. Destroy removes that subscription, clears the selection, resets
 * the shared dialog state and closes all three sub-dialogs.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.ViewModels.Messages;
using Pelravel.Responder.Records.ViewModels.Notes.Audio;
using Pelravel.Responder.Records.ViewModels.Notes.Video;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public class MediaDialogViewModel : ViewModelNavigationBase
{
    #region Fields

    private readonly AudioPlayerDialogViewModel _audioPlayerDialog;
    private readonly RecordAudioDialogViewModel _recordAudioDialog;
    private readonly RecordVideoDialogViewModel _recordVideoDialog;
    private readonly MediaDialogState _dialogState;
    private readonly ILogger<MediaDialogViewModel> _logger;
    private readonly IMessenger _messenger;
    private ICommand _closeCommand;
    private BaseMediaDialogViewModel _selectedDialog;

    #endregion

    #region Constructors

    public MediaDialogViewModel(AudioPlayerDialogViewModel audioPlayerDialog,
        RecordAudioDialogViewModel recordAudioDialog,
        RecordVideoDialogViewModel recordVideoDialog,
        MediaDialogState dialogState,
        ILogger<MediaDialogViewModel> logger,
        IMessenger messenger)
    {
        _audioPlayerDialog = audioPlayerDialog;
        _recordAudioDialog = recordAudioDialog;
        _recordVideoDialog = recordVideoDialog;
        _dialogState = dialogState;
        _logger = logger;
        _messenger = messenger;
        // This subscription is paired with the Unsubscribe in Destroy.
        _messenger.Subscribe<MediaDeleteMessage>(OnMediaDeleted);
    }

    private void OnMediaDeleted(MediaDeleteMessage message)
    {
        // Only the audio player is checked, so deleting an item never closes a recorder dialog.
        if (_audioPlayerDialog.IsPlayingItem(message.DeletedItemId))
        {
            Close();
        }
    }

    #endregion

    #region Public Properties

    public BaseMediaDialogViewModel SelectedDialog
    {
        get => _selectedDialog;
        private set
        {
            // The old selection is captured before SetProperty overwrites the field, so it can be
            // closed afterwards. OnClosed runs only when the value actually changes.
            var oldItem = _selectedDialog;
            if (SetProperty(ref _selectedDialog, value))
            {
                OnSelectedDialogChanged(oldItem);
            }
        }
    }

    public ICommand CloseCommand =>
        _closeCommand ??= new ActionCommand(Close);

    #endregion

    #region Public Methods

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // The type is stored in the shared dialog state before the switch, so the state holds it
        // even for VideoPlayer, which closes at once. An undefined enum value throws
        // ArgumentOutOfRangeException.
        var dialogViewModel = p.Get<MediaDialogType>("MediaDialogType");
        _dialogState.DialogType = dialogViewModel;
        switch (dialogViewModel)
        {
            case MediaDialogType.AudioRecorder:
                // The selection is set before the message is forwarded, so the previous sub-dialog
                // gets OnClosed first. For recorder types, "MediaDialogMessage" must be a
                // MediaRecordMessage.
                SelectedDialog = _recordAudioDialog;
                OnMediaRecordRequested(
                    _recordAudioDialog,
                    p.Get<MediaRecordMessage>("MediaDialogMessage"));
                break;
            case MediaDialogType.VideoRecorder:
                SelectedDialog = _recordVideoDialog;
                OnMediaRecordRequested(
                    _recordVideoDialog,
                    p.Get<MediaRecordMessage>("MediaDialogMessage"));
                break;
            case MediaDialogType.AudioPlayer:
                SelectedDialog = _audioPlayerDialog;
                // For the player type, "MediaDialogMessage" must be a MediaPlaybackMessage.
                OnAudioPlaybackRequested(
                    p.Get<MediaPlaybackMessage>("MediaDialogMessage"));
                break;
            case MediaDialogType.VideoPlayer:
                // Video playback has no sub-dialog here, so the region is cleared right away.
                Close();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion

    #region Private Methods

    private void OnSelectedDialogChanged(BaseMediaDialogViewModel oldItem)
    {
        oldItem?.OnClosed();
    }

    private void OnAudioPlaybackRequested(MediaPlaybackMessage message)
    {
        // A non-audio item is ignored. The audio player stays selected but nothing is opened. An
        // unknown action throws only after Open has already run.
        if (message.Item.EvidenceType == EvidenceType.Audio)
        {
            _audioPlayerDialog.Open(message.Item);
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
        switch (message.RecordAction)
        {
            // Stop calls StopRecording without opening anything. Start only opens the dialog on
            // the message's note.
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
        // Clears the hosting region. This is the path used by CloseCommand, by deletion of the
        // playing item and by the VideoPlayer case.
        Region.ClearRegion();
    }

    #endregion
    #region Cleanup

    public override void Destroy()
    {
        base.Destroy();
        _messenger.Unsubscribe<MediaDeleteMessage>(OnMediaDeleted);
        // Setting null calls OnClosed on the current selection. The explicit calls that follow
        // then reach that same sub-dialog again, so it receives OnClosed twice.
        SelectedDialog = null;
        _dialogState.Reset();
        _audioPlayerDialog.OnClosed();
        _recordAudioDialog.OnClosed();
        _recordVideoDialog.OnClosed();
    }

    #endregion
}

/*
 * Which recorder or player a note media dialog opens.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media;

public enum MediaDialogType
{
    AudioRecorder,
    VideoRecorder,
    AudioPlayer,
    VideoPlayer,
}

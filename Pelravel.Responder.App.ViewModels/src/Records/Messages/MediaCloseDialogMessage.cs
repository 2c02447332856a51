/*
 * Close-dialog message that can only be created through its two presets: CloseIfNotActive sets
 * ShouldCloseIfNotActive to true, and Close sets it to false.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public class MediaCloseDialogMessage
{
    private MediaCloseDialogMessage(bool closeIfNotRecording)
    {
        ShouldCloseIfNotActive = closeIfNotRecording;
    }

    public bool ShouldCloseIfNotActive { get; }
    
    public static MediaCloseDialogMessage CloseIfNotActive => new(true);
    public static MediaCloseDialogMessage Close => new(false);
}

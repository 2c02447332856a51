/*
 * Message pairing a media note item with the playback action to apply to it, both fixed at
 * construction.
 */
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Messages;

public class MediaPlaybackMessage
{
    public IMediaNoteItem Item { get; }
    public MediaPlaybackAction Action { get; }

    public MediaPlaybackMessage(IMediaNoteItem item, MediaPlaybackAction action)
    {
        Item = item;
        Action = action;
    }
}

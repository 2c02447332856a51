/*
 * Immutable message that pairs an evidence item with its parent's info and the playback action to
 * apply. All three values are set once, in the constructor.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Records.Messages;

public class MediaPlaybackMessage
{
    public MediaPlaybackMessage(IEvidenceItem item, IEvidenceItemInfo parentInfo, MediaPlaybackAction action)
    {
        Item = item;
        ParentInfo = parentInfo;
        Action = action;
    }

    public IEvidenceItemInfo ParentInfo { get; }
    public IEvidenceItem Item { get; }
    public MediaPlaybackAction Action { get; }
}

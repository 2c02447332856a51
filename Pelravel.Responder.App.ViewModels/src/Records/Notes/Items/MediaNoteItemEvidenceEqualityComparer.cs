/*
 * Treats two media note view models as equal when they wrap an equal evidence item, so it can
 * remove duplicates of the same evidence.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items
{
    public class MediaNoteItemEvidenceEqualityComparer : IEqualityComparer<IMediaNoteItemViewModel>
    {
        public bool Equals(IMediaNoteItemViewModel item1, IMediaNoteItemViewModel item2)
        {
            // A null on either side counts as unequal, even when both are null.
            if (item1 == null || item2 == null) return false;
            return Equals(item1.EvidenceItem, item2.EvidenceItem);
        }

        public int GetHashCode(IMediaNoteItemViewModel item) => item.EvidenceItem.GetHashCode();
    }
}

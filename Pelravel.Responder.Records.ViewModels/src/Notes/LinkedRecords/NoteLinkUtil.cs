/*
 * Extension methods that reduce a note link's detailed LinkState to one of four display states,
 * decide whether the link may be edited, and map a display state to a sort rank. NoteLinkViewModel
 * calls all three in RefreshLink and sorts its instances by the rank, and the list view model then
 * orders links through that comparison.
 */
using Pelravel.Responder.Records.Services.Model.Note.Links;
using System;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    public static class NoteLinkUtil
    {
        /// <summary>
        /// The four LinkedConflict states and PendingLink all show as PendingLink, and both unlink
        /// states show as PendingUnlink. Any LinkState without a case here throws, so a new member
        /// needs a mapping.
        /// </summary>
        public static PendingLinkState CalculatePendingLinkState(this INoteLink link)
        {
            switch (link.LinkState)
            {
                case NoteLinkState.LinkedConflictWithUpdatedExistingRecord:
                case NoteLinkState.LinkedConflictWithExistingRecord:
                case NoteLinkState.LinkedConflictWithUpdatedExistingRecordLinked:
                case NoteLinkState.LinkedConflictWithExistingRecordLinked:
                case NoteLinkState.PendingLink:
                    return PendingLinkState.PendingLink;
                case NoteLinkState.Conflicted:
                    return PendingLinkState.Conflicted;
                case NoteLinkState.Linked:
                    return PendingLinkState.Linked;
                case NoteLinkState.PendingUnlink:
                case NoteLinkState.UpdateInProgressAfterPendingUnlink:
                    return PendingLinkState.PendingUnlink;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns false when the link, its local incident record or read permission on that record
        /// is missing; otherwise the answer depends only on LinkState.
        /// </summary>
        public static bool CalculateCanEdit(this INoteLink link)
        {
            if (link?.LocalIncidentRecord == null || !(link.LocalIncidentRecord.HasReadPermissions))
            {
                return false;
            }

            // The two LinkedConflict states without the Linked suffix and both unlink states are
            // read-only, though they also display as PendingLink or PendingUnlink.
            switch (link.LinkState)
            {
                case NoteLinkState.LinkedConflictWithUpdatedExistingRecord:
                case NoteLinkState.LinkedConflictWithExistingRecord:
                case NoteLinkState.PendingUnlink:
                case NoteLinkState.UpdateInProgressAfterPendingUnlink:
                    return false;
                case NoteLinkState.Conflicted:
                case NoteLinkState.LinkedConflictWithUpdatedExistingRecordLinked:
                case NoteLinkState.LinkedConflictWithExistingRecordLinked:
                case NoteLinkState.PendingLink:
                case NoteLinkState.Linked:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Lower numbers sort first, so conflicts come to the top and settled links sink to the
        /// bottom.
        /// </summary>
        public static int CalculateViewSortOrder(this PendingLinkState state)
        {
            switch (state)
            {
                case PendingLinkState.Conflicted:
                    return 0;
                case PendingLinkState.PendingLink:
                    return 1;
                case PendingLinkState.PendingUnlink:
                    return 2;
                case PendingLinkState.Linked:
                    return 3;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

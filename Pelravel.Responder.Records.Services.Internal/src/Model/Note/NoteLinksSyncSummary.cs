/*
 * Aggregates the sync status of the incident-record forms behind a note's links into one status.
 * On construction and on each refresh it clears the tracked items, tracks each link whose local
 * incident record has a form, and re-aggregates. It uses the link collection's lock, which is the
 * note's lock.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteLinksSyncSummary : SyncStatusAggregator
    {
        private readonly INoteLinksInternal _noteLinks;
        /// <summary>
        /// These are the statuses, in order, that the base aggregator works through; Failure is not
        /// among them.
        /// </summary>
        private static readonly SyncStatus[] s_syncStatusAggregationOrder =
        {
            SyncStatus.Sending,
            SyncStatus.Pending,
            SyncStatus.Idle
        };

        public NoteLinksSyncSummary(INoteLinksInternal noteLinks) : base(noteLinks.Lock, Guid.NewGuid().ToString())
        {
            _noteLinks = noteLinks;

            RefreshUnsafe();
        }

        private void RefreshUnsafe()
        {
            ClearTrackedItemsUnsafe();
            // Links without a local record or form are skipped, which is why the null-forgiving
            // operators below hold.
            _noteLinks.Values.Where(x => x.LocalIncidentRecord?.Form != null).ForEach(x =>
            {
                TrackItemStateChangeUnsafe(x.LocalIncidentRecord!.Form!.SyncStatusSummary);
            });
            AggregateSyncStatusUnsafe();
        }


        protected override IEnumerable<SyncStatus> SyncStatusAggregationOrder()
        {
            return s_syncStatusAggregationOrder;
        }
    }
}

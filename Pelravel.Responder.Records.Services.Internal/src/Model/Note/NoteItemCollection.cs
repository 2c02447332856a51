/*
 * Holds a note's items in order, keeps running counts of text and non-text items, and hooks into
 * media items that carry evidence so their sync-status and metadata changes reach the note. Items
 * enter through Insert, which Add and UpdateFromDto use to append at the current Count. They leave
 * through Remove, which calls the item's OnRemoved, or through Dispose and RemoveAllUnsafe, which
 * empty the whole list. Each exit path undoes the hooks and counts that Insert set up. Readers get
 * counts and list copies under the lock shared with the note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteItemCollection : SyncStatusAggregator, INoteItemCollection, IEvidenceStateChangedListener
    {
        private readonly INoteInternal _note;
        private List<BaseNoteItem> _items;
        /// <summary>
        /// Counts every item whose Type is not Text, so a media item without an evidence item is
        /// counted here even though it is never tracked for sync status.
        /// </summary>
        private int _mediaCount;
        private int _textCount;

        public event EventHandler ItemSyncStateChanged;
        public event EventHandler Updated;

        /// <summary>
        /// Passes the note's lock to the base aggregator, so collection reads and sync tracking use
        /// the same lock.
        /// </summary>
        public NoteItemCollection(INoteInternal note) : base(note.Lock, Guid.NewGuid().ToString())
        {
            _note = note;
            _items = new List<BaseNoteItem>();
        }

        public void UpdateFromDto(IEnumerable<BaseNoteItem> items, INoteUpdateContext context)
        {
            RunActionWithoutChanges(() =>
            {
                // Each item is appended at the current end, so the input order is kept: A then B
                // gives [A, B].
                items.ForEach(item => Insert(Count, item));
                context.RecordUpdate();
            });
        }

        public IReadOnlyCollection<INoteItem> Values
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while the
                    // collection keeps changing.
                    return _items.ToList();
                }
            }
        }

        public IReadOnlyCollection<IMediaNoteItem> Media
        {
            get
            {
                lock (Lock)
                {
                    return _items.OfType<IMediaNoteItem>().ToList();
                }
            }
        }

        public int Count
        {
            get
            {
                lock (Lock)
                {
                    return _items.Count;
                }
            }
        }

        public int MediaCount
        {
            get
            {
                lock (Lock)
                {
                    return _mediaCount;
                }
            }
        }

        public int TextCount
        {
            get
            {
                lock (Lock)
                {
                    return _textCount;
                }
            }
        }

        public bool Contains(BaseNoteItem baseNoteItem)
        {
            return _items.Contains(baseNoteItem);
        }

        public void Add(BaseNoteItem item)
        {
            Insert(Count, item);
        }

        public void Insert(int index, BaseNoteItem item)
        {
            // Hooks and counts are set up before the item enters the list. Inserting one text item
            // and one non-text item into an empty collection gives TextCount 1 and MediaCount 1.
            AddEventHooks(item);
            IncrementCounts(item);
            _items.Insert(index, item);
        }

        public void Remove(BaseNoteItem item)
        {
            // Undoes Insert's bookkeeping before the item leaves the list, then calls the item's
            // OnRemoved rather than disposing it.
            OnRemoved(item);
            _items.Remove(item);
        }

        private void OnRemoved(BaseNoteItem item)
        {
            RemoveEventHooks(item);
            DecrementCounts(item);
            item.OnRemoved();
        }

        private void DisposeItem(BaseNoteItem item)
        {
            RemoveEventHooks(item);
            DecrementCounts(item);
            // Same bookkeeping as OnRemoved, but the item is disposed instead.
            item.Dispose();
        }

        private void IncrementCounts(BaseNoteItem item)
        {
            if (item.Type == NoteItemType.Text)
            {
                _textCount++;
            }
            else
            {
                _mediaCount++;
            }
        }

        private void DecrementCounts(BaseNoteItem item)
        {
            if (item.Type == NoteItemType.Text)
            {
                _textCount--;
            }
            else
            {
                _mediaCount--;
            }
        }

        private void AddEventHooks(INoteItem item)
        {
            // Only media items with an evidence item are tracked and registered as listeners;
            // RemoveEventHooks applies the same test, so every hook added is also removed.
            if (item is IMediaNoteItem mediaNoteItem && mediaNoteItem.EvidenceItem is not null)
            {
                TrackItemStateChange(mediaNoteItem.SyncStatusSummary);
                mediaNoteItem.EvidenceItem.RegisterStateChangeListener(this);
            }
        }

        private void RemoveEventHooks(INoteItem item)
        {
            if (item is IMediaNoteItem mediaNoteItem && mediaNoteItem.EvidenceItem is not null)
            {
                UnTrackItemStateChange(mediaNoteItem.SyncStatusSummary);
                mediaNoteItem.EvidenceItem.UnRegisterStateChangeListener(this);
            }
        }

        public void OnMetadataChanged()
        {
            // A change to evidence metadata is recorded as a high-priority edit on the owning
            // note.
            _note.EditHighPriority(c => c.RecordChange());
        }

        public override void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            // The base aggregator updates first, then subscribers are told that an item's sync
            // state changed.
            base.OnSyncStatusChanged(item);
            ItemSyncStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveAllUnsafe()
        {
            // Takes no lock itself. Every item gets OnRemoved, then the list, both counters and
            // the tracked items are reset together.
            _items.ForEach(OnRemoved);
            ClearAllUnsafe();
        }

        public override void Dispose()
        {
            // Base disposal runs first; the items are then disposed and the collection is emptied
            // under the lock.
            base.Dispose();
            lock (Lock)
            {
                _items.ForEach(DisposeItem);
                ClearAllUnsafe();
            }
        }

        private void ClearAllUnsafe()
        {
            _items.Clear();
            _mediaCount = 0;
            _textCount = 0;
            ClearTrackedItemsUnsafe();
        }
    }
}

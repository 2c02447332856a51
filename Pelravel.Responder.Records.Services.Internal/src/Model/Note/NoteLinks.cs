/*
 * Tracks a note's links to incident records, keyed by case number, and keeps them in step with
 * local edits, saved state and server replies. Public edit methods hand work to the parent note's
 * EditHighPriority, which supplies an INoteUpdateContext to the private overloads. Those overloads
 * change the _links dictionary, flag the change on the context, and finish with FireUpdated.
 * FireUpdated raises Updated through the context and re-tracks the per-link sync summary. The lock
 * is borrowed from the parent note, so links, note and summary share one lock.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Events.Args;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class NoteLinks : INoteLinksInternal
    {
        private readonly INoteInternal _parent;
        private readonly ILoggerFactory _loggerFactory;
        /// <summary>
        /// Keys come from GetKey, so case numbers that differ only in letter case share one entry.
        /// </summary>
        private readonly Dictionary<string, NoteLink> _links = new Dictionary<string, NoteLink>();
        private bool _initialized;
        private readonly NoteLinksSyncSummary _syncSummary;

        public NoteLinks(INoteInternal parent, ILoggerFactory loggerFactory)
        {
            _parent = parent;
            _loggerFactory = loggerFactory;
            // This must run after _parent is assigned, because the summary's constructor reads
            // Lock and Values from this object.
            _syncSummary = new NoteLinksSyncSummary(this);
        }

        public event System.EventHandler Updated;
        /// <summary>
        /// The parent note's lock is returned, so a lock taken here also blocks the note.
        /// </summary>
        public object Lock => _parent.Lock;

        private IEnumerable<NoteLink> AllLinks => _links.Values;

        public bool HasPendingUpdate => AllLinks.Any(link => link.HasPendingUpdate);
        public bool HasRemovedLinks => AllLinks.Any(link => link.IsRemoved);
        public bool HasConflictedLinks => AllLinks.Any(link => link.LinkState == NoteLinkState.Conflicted);
        public bool HasLinks => _links.Any();

        public ICollection<string> ToDtoCaseNumbers()
        {
            // The sorted set orders and de-duplicates, so links for "C2" and "A1" give ["A1",
            // "C2"].
            return AllLinks.Where(link => link.IncludeInDto).Select(link => link.CaseNumber).ToImmutableSortedSet();
        }

        public List<SavedNoteLink> ToSavedLinks()
        {
            // Only links with a pending update are kept. PopulateFromSaved rebuilds the others as
            // linked links from the note's own case numbers.
            return AllLinks
                .Where(link => link.HasPendingUpdate)
                .Select(link => link.ToSaved())
                .ToList();
        }

        /// <summary>
        /// Each call returns a new list copy, so callers can enumerate it while links are added or
        /// removed.
        /// </summary>
        public IReadOnlyCollection<INoteLink> Values => AllLinks.ToList();

        public ISyncStatusSummary SyncSummary => _syncSummary;

        public bool Initialized
        {
            get
            {
                lock (Lock)
                {
                    return _initialized;
                }
            }
            set
            {
                lock (Lock)
                {
                    _initialized = value;
                }
            }
        }

        public void InitializeLinkStates(INoteUpdateContext context)
        {
            // Each link's state is set before Initialized becomes true, so a reader who sees true
            // also sees initialised links.
            AllLinks.ForEach(link => link.InitializeLinkState());

            Initialized = true;

            FireUpdated(context);
        }

        public IIncidentRecordReference GetIncidentRecordReference(string caseNumber)
        {
            return _parent.GetIncidentRecordReference(caseNumber);
        }

        public void EditLink(System.Action<INoteUpdateContext> update)
        {
            _parent.EditHighPriority(c => EditLink(update, false, c));
        }

        public void EditLinkAndDeleteUnlinked(System.Action<INoteUpdateContext> update)
        {
            _parent.EditHighPriority(c => EditLink(update, true, c));
        }

        private void EditLink(System.Action<INoteUpdateContext> update, bool deleteUnlinked, INoteUpdateContext context)
        {
            // The caller's update runs first, so links it marks Unlinked are removed in the same
            // edit when deleteUnlinked is set.
            update(context);

            if (deleteUnlinked)
            {
                // Delete any links that are unlinked.
                foreach (NoteLink link in AllLinks.ToList())
                {
                    if (link.LinkState == NoteLinkState.Unlinked)
                    {
                        _links.Remove(GetKey(link.CaseNumber));
                        link.Dispose();
                        context.RecordPendingLinkChange();
                    }
                }
            }

            FireUpdated(context);
        }

        public void AddPendingLink(IIncidentRecord record)
        {
            _parent.EditHighPriority(c => AddPendingLink(record, c));
        }

        private void AddPendingLink(IIncidentRecord record, INoteUpdateContext updateContext)
        {
            TryAddPendingLink(() => new NoteLink(this, record, _loggerFactory), record.CaseNumber, updateContext);
        }

        private void TryAddPendingLink(System.Func<NoteLink> creator, string caseNumber, INoteUpdateContext updateContext)
        {
            // If the key already exists, creator is never called and link holds the existing
            // entry.
            if (TryAddPendingLink(creator, caseNumber, out NoteLink link))
            {
                // A link sent in the note DTO changes the note itself and is recorded as a full
                // change. Any other link only alters local pending-link state.
                if (link.IncludeInDto)
                {
                    updateContext.RecordChange();
                }
                else
                {
                    updateContext.RecordPendingLinkChange();
                }

                FireUpdated(updateContext);
            }
            else if (link?.CanUndoRemove == true)
            {
                // An existing link that was removed is restored rather than duplicated.
                link.UndoRemoveUnsafe(updateContext);
                FireUpdated(updateContext);
            }
        }

        private bool TryAddPendingLink(System.Func<NoteLink> creator, string caseNumber, out NoteLink link)
        {
            string key = GetKey(caseNumber);

            if (_links.TryGetValue(key, out link))
            {
                return false;
            }

            link = creator();
            _links.Add(key, link);

            return true;
        }

        public void PopulateFromSaved(SavedNote savedNote)
        {
            // Dispose of the existing links before repopulating.
            AllLinks.ForEach(link => link.Dispose());

            _links.Clear();

            foreach (SavedNoteLink savedLink in (savedNote.PendingLinks).ToNonNull())
            {
                TryAddPendingLink(() => new NoteLink(this, savedLink, _loggerFactory), savedLink.CaseNumber, out _);
            }

            foreach (string caseNumber in (savedNote.Note.CaseNumbers).ToNonNull())
            {
                TryAddPendingLink(() => NoteLink.CreateLinked(this, caseNumber, _loggerFactory), caseNumber, out _);
            }
        }

        public void UpdateFromSuccessfulSend(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note sentDto, INoteUpdateContext updateContext)
        {
            UpdateFromServer(sentDto.CaseNumbers.ToNonNull().ToHashSet(), updateContext);
        }

        public void UpdateFromServer(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note receivedDto, INoteUpdateContext updateContext)
        {
            UpdateFromServer(receivedDto.CaseNumbers.ToNonNull().ToHashSet(), updateContext);
        }

        private void UpdateFromServer(HashSet<string> serverCaseNumbers, INoteUpdateContext updateContext)
        {
            // Update links.
            foreach (NoteLink localLink in AllLinks.ToList())
            {
                string caseNumber = localLink.CaseNumber;
                // The flag is true when the server still lists this case number, and the link
                // decides its new state from it.
                bool changed = serverCaseNumbers.Contains(caseNumber);

                localLink.UpdateFromServer(changed, updateContext);

                // Links that end up Unlinked are removed before disposal so that no disposed link
                // stays in the dictionary.
                if (localLink.LinkState == NoteLinkState.Unlinked)
                {
                    _links.Remove(GetKey(caseNumber));
                    localLink.Dispose();
                }
            }

            // Add links.
            foreach (string caseNumber in serverCaseNumbers)
            {
                TryAddPendingLink(() => NoteLink.CreateLinked(this, caseNumber, _loggerFactory), caseNumber, out _);
            }

            FireUpdated(updateContext);
        }

        public void Dispose()
        {
            AllLinks.ForEach(link => link.Dispose());
            _links.Clear();

            _syncSummary.Dispose();
        }

        private static string GetKey(string caseNumber)
        {
            // For example, "ab12" and "AB12" both map to "AB12"; a null case number throws here.
            return caseNumber.ToUpperInvariant();
        }

        private void FireUpdated(INoteUpdateContext updateContext)
        {
            updateContext.FireEventPostUpdate(Updated, this);
            // The summary is rebuilt from the current link set, so a path that adds or removes
            // links without this call leaves the summary stale.
            _syncSummary.Refresh(updateContext);
        }
    }
}

/*
 * Holds a note's links in a dictionary keyed by upper-cased case number and is the parent that
 * every NoteLink calls back into. Edits run through the note's EditHighPriority, which supplies an
 * update context. After each edit, OnUpdated queues the Updated event, refreshes the sync summary
 * and recomputes the incident association from the case numbers included in the DTO. Links are
 * rebuilt from a saved note by PopulateFromSaved and have their states set by
 * InitializeLinkStates. UpdateFromServer reconciles them with a DTO's case numbers, dropping
 * orphans and adding Linked entries; removed links are always disposed.
 */
using System.Collections.Immutable;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using NoteDto = Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    /// <summary>
    /// Lock is the note's own lock, shared with every link and with the sync summary.
    /// </summary>
    public class NoteLinks : INoteLinksInternal, INoteLinks, IDisposable
    {
        private readonly INoteInternal                              _parent;
        private readonly ILoggerFactory                             _loggerFactory;
        /// <summary>
        /// Keys are upper-cased case numbers, so case numbers that differ only in letter case share
        /// one link.
        /// </summary>
        private readonly Dictionary<string, NoteLink>               _links        = new Dictionary<string, NoteLink>();
        private bool                                                _initialized  = false;
        private readonly NoteLinksSyncSummary                       _syncSummary;
        /// <summary>
        /// Last association built from the DTO case numbers; it is replaced only when the new one
        /// differs, and only then is the change callback queued.
        /// </summary>
        private IncidentAssociation?                                _incidentAssociation;

        public event EventHandler?                                  Updated;

        public NoteLinks(INoteInternal parent, ILoggerFactory loggerFactory)
        {
            _parent          = parent;
            _loggerFactory   = loggerFactory;
            _syncSummary     = new NoteLinksSyncSummary(this);
        }
        public object                                               Lock                           => _parent.Lock;
        public IncidentAssociation?                                 IncidentAssociation
        {
            get
            {
                lock (Lock)
                {
                    return _incidentAssociation;
                }
            }
        }
        private                 IEnumerable<NoteLink>               AllLinks                       => _links.Values;
        public                  bool                                HasPendingUpdate               => AllLinks.Any(link => link.HasPendingUpdate);
        public                  bool                                HasRemovedLinks                => AllLinks.Any(link => link.IsRemoved);
        public                  bool                                HasConflictedLinks             => AllLinks.Any(link => link.LinkState == NoteLinkState.Conflicted);
        public                  bool                                HasLinks                       => _links.Count > 0;

        /// <summary>
        /// Sorted set of the case numbers whose links are included in the DTO, so the result does
        /// not depend on dictionary order.
        /// </summary>
        public ICollection<string> ToDtoCaseNumbers()
        {
            return GetCaseNumbers();
        }

        /// <summary>
        /// Only links with a pending update are saved; PopulateFromSaved rebuilds the other entries
        /// as Linked from the note's own case numbers.
        /// </summary>
        public List<SavedNoteLink> ToSavedLinks()
        {
            return AllLinks.Where(link => link.HasPendingUpdate).Select(link => link.ToSaved()).ToList();
        }

        /// <summary>
        /// A copied list, so callers can iterate while links are added or removed.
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

        /// <summary>
        /// Every link's state is recomputed before the collection is marked initialized and the
        /// update is raised.
        /// </summary>
        public void InitializeLinkStates(INoteUpdateContext context)
        {
            AllLinks.ForEach(link => link.InitializeLinkState());
            Initialized = true;
            OnUpdated(context);
        }

        public IIncidentRecordReference GetIncidentRecordReference(string caseNumber)
        {
            return _parent.GetIncidentRecordReference(caseNumber);
        }

        public void EditLink(Action<INoteUpdateContext> update)
        {
            _parent.EditHighPriority(c => EditLink(update, false,c));
        }

        public void EditLinkAndDeleteUnlinked(Action<INoteUpdateContext> update)
        {
            _parent.EditHighPriority(c=>EditLink(update, true,c));
        }

        /// <summary>
        /// Runs the link's change, then, in delete mode, drops and disposes every link now in
        /// Orphan; iterating a copy allows removal from the dictionary during the loop.
        /// </summary>
        private void EditLink(Action<INoteUpdateContext> update, bool deleteUnlinked, INoteUpdateContext context)
        {
            update(context);

            if (deleteUnlinked)
            {
                foreach (var link in AllLinks.ToList())
                {
                    if (link.LinkState == NoteLinkState.Orphan)
                    {
                        _links.Remove(GetKey(link.CaseNumber));
                        link.Dispose();
                        context.RecordPendingLinkChange();
                    }
                }
            }

            OnUpdated(context);
        }

        public void AddPendingLink(IIncidentRecord record)
        {
            _parent.EditHighPriority(c=>AddPendingLink(record, c));
        }

        private void AddPendingLink(IIncidentRecord record, INoteUpdateContext updateContext)
        {
            TryAddPendingLink(() => new NoteLink(this, record, _loggerFactory), record.CaseNumber, updateContext);
        }

        /// <summary>
        /// A new link reports RecordChange if its case number goes into the DTO and
        /// RecordPendingLinkChange otherwise. If the case number is already linked, the only
        /// possible effect is undoing a prior remove; for example, re-adding a removed case number
        /// restores its earlier state instead of creating a second link.
        /// </summary>
        private void TryAddPendingLink(Func<NoteLink> creator, string caseNumber, INoteUpdateContext updateContext)
        {
            if (TryAddPendingLink(creator, caseNumber, out var link))
            {
                if (link.IncludeInDto)
                {
                    updateContext.RecordChange();
                }
                else
                {
                    updateContext.RecordPendingLinkChange();
                }

                OnUpdated(updateContext);
            }
            else if (link is { CanUndoRemove: true })
            {
                link.UndoRemoveUnsafe(updateContext);
                OnUpdated(updateContext);
            }
        }

        /// <summary>
        /// The creator runs only when the key is free, so no NoteLink or record reference
        /// subscription is made for a duplicate case number.
        /// </summary>
        private bool TryAddPendingLink(Func<NoteLink> creator, string caseNumber, out NoteLink link)
        {
            var key = GetKey(caseNumber);
            if (_links.TryGetValue(key, out link!))
            {
                return false;
            }

            link = creator();
            _links.Add(key, link);
            return true;
        }

        /// <summary>
        /// Pending links go in first, so a saved pending entry wins over the plain Linked entry for
        /// the same case number; no update context is used and no events are raised here.
        /// </summary>
        public void PopulateFromSaved(SavedNote savedNote)
        {
            // Several things to consider. Everything gets cleared. 
            AllLinks.ForEach(link => link.Dispose());
            _links.Clear();

            NoteLink link;
            // Create pending links first, they may already exist in the note.
            foreach (var savedLink in savedNote.PendingLinks.ToNonNull())
            {
                TryAddPendingLink(() => new NoteLink(this, savedLink, _loggerFactory), savedLink.CaseNumber, out link);
            }

            foreach (var caseNumber in savedNote.Note.CaseNumbers.ToNonNull())
            {
                TryAddPendingLink(() => NoteLink.CreateLinked(this, caseNumber, _loggerFactory), caseNumber, out link);
            }
        }

        public void UpdateFromSuccessfulSend(NoteDto sentDto, INoteUpdateContext updateContext)
        {
            UpdateFromServer(sentDto.CaseNumbers.ToNonNull().ToHashSet(), updateContext);
        }

        public void UpdateFromServer(NoteDto receivedDto, INoteUpdateContext updateContext)
        {
            UpdateFromServer(receivedDto.CaseNumbers.ToNonNull().ToHashSet(), updateContext);
        }

        /// <summary>
        /// Example: links A and B exist and the server sends B and C. A is told it is absent and is
        /// dropped if it ends in Orphan, B is told it is present, and C gets a new Linked link
        /// while B is skipped as a duplicate.
        /// </summary>
        private void UpdateFromServer(HashSet<string> serverCaseNumbers, INoteUpdateContext updateContext)
        {
            var serverKeys = serverCaseNumbers.Select(GetKey).ToHashSet();
            foreach (var link in AllLinks.ToList())
            {
                var caseNumber = link.CaseNumber;
                var serverHas  = serverKeys.Contains(GetKey(caseNumber));
                link.UpdateFromServer(serverHas, updateContext);
                if (link.LinkState == NoteLinkState.Orphan)
                {
                    _links.Remove(GetKey(caseNumber));
                    link.Dispose();
                }
            }

            foreach (var caseNumber in serverCaseNumbers)
            {
                TryAddPendingLink(()=>NoteLink.CreateLinked(this, caseNumber, _loggerFactory), caseNumber, out var _);
            }

            OnUpdated(updateContext);
        }

        /// <summary>
        /// Upper-casing with the invariant culture gives the same key on every device locale.
        /// </summary>
        private static string GetKey(string caseNumber) => caseNumber.ToUpperInvariant();
        private ImmutableSortedSet<string> GetCaseNumbers() => AllLinks.Where(link => link.IncludeInDto).Select(link => link.CaseNumber).ToImmutableSortedSet();
        private void UpdateIncidentAssociation(INoteUpdateContext updateContext)
        {
            // Only the case numbers are filled in; the other two parts are always null here.
            var newAssociation = new IncidentAssociation(null, null, GetCaseNumbers());
            if (!Equals(newAssociation, _incidentAssociation))
            {
                _incidentAssociation = newAssociation;
                updateContext.RunActionPostUpdate(_parent.RaiseIncidentAssociationChanged);
            }
        }

        /// <summary>
        /// The event and the association callback are queued on the context to run after the
        /// update, not fired in the middle of the edit.
        /// </summary>
        private void OnUpdated(INoteUpdateContext updateContext)
        {
            updateContext.FireEventPostUpdate(Updated, this);
            _syncSummary.Refresh(updateContext);
            UpdateIncidentAssociation(updateContext);
        }

        /// <summary>
        /// Disposes every link so each releases its record reference and handlers, then disposes
        /// the summary.
        /// </summary>
        public void Dispose()
        {
            AllLinks.ForEach(link => link.Dispose());
            _links.Clear();
            _syncSummary.Dispose();
        }
    }
}

/*
 * Extends the public note and to-do item contracts with the internal operations for editing,
 * saving and sending a note. Edits are passed in as callbacks, most of which receive a note update
 * context. Saving and sending are handed a saver or sender object, and a shared lock object is
 * exposed for callers that coordinate access.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note
{
    public interface INoteInternal : INote, IToDoItem, IDisposable
    {
        object Lock { get; }
        ISyncStatusSummary NoteStatusSyncSummary { get; }
        ISyncStatusAggregator NoteStatusAggregator { get; }

        IIncidentRecordReference GetIncidentRecordReference(string caseNumber);

        void RemoveItem(INoteItem item);

        void EditHighPriority(Action<INoteUpdateContext> update);

        void Edit(Action<INoteUpdateContext> update);
        T Edit<T>(Func<T> update);

        Task<SaveResultStatus> SaveAsync(INoteSaver saver, CancellationToken cancellationToken);
        Task<SendResultStatus> SendAsync(INoteSender sender, CancellationToken cancellationToken);

        /// <summary>
        /// Returns whether a send is needed, and uses the out parameters to report whether it is a
        /// priority send and whether it is a retry after an error.
        /// </summary>
        bool RequiresSend(out bool isPrioritySend, out bool isErrorRetry);

        bool RequiresSave();

        bool IsDeleted();

        void RaiseIncidentAssociationChanged();
    }
}

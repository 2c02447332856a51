using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Saver;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Sender;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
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

        bool RequiresSend(out bool isPrioritySend);

        bool RequiresSave();

        bool IsDeleted();
    }
}

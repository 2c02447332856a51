/*
 * Asynchronous save step that INoteInternal.SaveAsync receives: takes a SavedNote and a
 * cancellation token and returns a SaveResultStatus.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver
{
    public interface INoteSaver
    {
        Task<SaveResultStatus> SaveAsync(SavedNote saved, CancellationToken cancellationToken);
    }
}

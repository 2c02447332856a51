/*
 * Asynchronous send step passed to INoteInternal.SendAsync: takes a SavedNote and returns a
 * SendResult, whereas that method returns a SendResultStatus.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender
{
    public interface INoteSender
    {
        Task<SendResult> SendAsync(SavedNote saved, CancellationToken cancellationToken);
    }
}

using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Records.Services.Internal.Repositories;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Sender
{
    public interface INoteSender
    {
        Task<SendResult> SendAsync(SavedNote saved, CancellationToken cancellationToken);
    }
}

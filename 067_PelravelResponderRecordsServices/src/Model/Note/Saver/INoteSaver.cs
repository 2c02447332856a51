using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Records.Services.Internal.Repositories;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Saver
{
    public interface INoteSaver
    {
        Task<SaveResultStatus> SaveAsync(SavedNote saved, CancellationToken cancellationToken);
    }
}

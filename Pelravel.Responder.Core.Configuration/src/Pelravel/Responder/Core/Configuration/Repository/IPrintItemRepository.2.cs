/*
 * Declares a stream store for print items keyed by PrintItemType, with one lookup by type and id.
 * That lookup's return type allows a null Task instead of a task for the stream, so callers check
 * for null before awaiting.
 */
using System.IO;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Repository
{
    public interface IPrintItemRepository : IStreamRepository<PrintItemType>
    {
        Task<Stream>? FindAndOpenReadStreamAsync(PrintItemType matchingType, string id);
    }
}

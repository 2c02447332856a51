/*
 * Stores print item documents as streams keyed by PrintItemType, inheriting the general stream
 * repository operations and adding a lookup that opens a read stream only when the item's type
 * matches.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Repository;

public interface IPrintItemRepository : IStreamRepository<PrintItemType>
{
    /// <summary>
    /// Attempts to open a read stream for a print item with the given reference id that has the given print item type
    /// </summary>
    /// <returns>The stream containing the printed document if it exists, <see langword="null"/> otherwise</returns>
    Task<Stream?> FindAndOpenReadStreamAsync(PrintItemType matchingType, string id);
}

/*
 * The one stored set of serial-number pools that the serial numbers service loads and saves.
 */
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;

public interface ISerialNumberBatchRepository : IItemRepository<SavedSerialNumberBatches>
{
}

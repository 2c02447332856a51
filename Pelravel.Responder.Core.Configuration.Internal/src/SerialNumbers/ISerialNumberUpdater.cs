/*
 * Contract for asynchronously updating serial number batches, with cancellation supported.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers;

public interface ISerialNumberUpdater
{
    Task UpdateBatchesAsync(CancellationToken token);
}

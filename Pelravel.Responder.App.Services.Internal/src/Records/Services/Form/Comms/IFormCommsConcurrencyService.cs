/*
 * Runs an asynchronous operation tied to a form id, with or without a result. IFormCollection
 * declares the same two RunSynchronisationAsync signatures.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms
{
    public interface IFormCommsConcurrencyService
    {
        Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation, CancellationToken cancellationToken);
        Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken);
    }
}

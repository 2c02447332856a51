/*
 * Runs form communication work under the form collection's synchronisation for a single form id.
 * Both overloads forward the id, the operation and the token unchanged; the only difference is
 * whether the operation returns a value.
 */
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Comms;

public class FormCommsConcurrencyService : IFormCommsConcurrencyService
{
    private readonly IFormCollection _formCollection;

    public FormCommsConcurrencyService(IFormCollection formCollection)
    {
        _formCollection = formCollection;
    }
    
    public async Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation, CancellationToken cancellationToken) =>
        await _formCollection.RunSynchronisationAsync(id, operation, cancellationToken);

    public async Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken) =>
        await _formCollection.RunSynchronisationAsync(id, operation, cancellationToken);

}

/*
 * Runs an operation for a form id under the form collection's synchronisation, so comms code can
 * reach that one capability of the collection. Both overloads forward the id, operation and token
 * unchanged, and the generic one also passes back the operation's result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Collection;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Comms;

public class FormCommsConcurrencyService : IFormCommsConcurrencyService
{
	private readonly IFormCollection _formCollection;

	public FormCommsConcurrencyService(IFormCollection formCollection) => _formCollection = formCollection;

	public async Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation,
		CancellationToken cancellationToken) =>
		await _formCollection.RunSynchronisationAsync(id, operation, cancellationToken);

	public async Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation,
		CancellationToken cancellationToken) =>
		await _formCollection.RunSynchronisationAsync(id, operation, cancellationToken);
}

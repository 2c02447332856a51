/*
 * Submits one internal search model asynchronously.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search;

public interface ISubmitSearchService
{
    Task SubmitSearchAsync(ISearchInternal search);
}

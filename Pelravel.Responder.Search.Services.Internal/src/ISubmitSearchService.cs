/*
 * Contract for submitting an already built internal search, asynchronously.
 */
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal;

public interface ISubmitSearchService
{
    Task SubmitSearchAsync(ISearchInternal search);
}

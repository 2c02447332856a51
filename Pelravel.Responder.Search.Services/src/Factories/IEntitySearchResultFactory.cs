/*
 * Declares a factory that turns a data-model entity search result into an ISearchResult.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Factories;

public interface IEntitySearchResultFactory
{
    ISearchResult CreateSearchResult(IEntitySearchResult result);
}

/*
 * Turns entity search results into display results. IsDisplayableEntity accepts a null master
 * entity and can be checked before CreateSearchResult is called.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Search.Factories;

public interface IEntitySearchResultFactory
{
    bool IsDisplayableEntity(MasterEntity? masterEntity);
    ISearchResult CreateSearchResult(IEntitySearchResult result);
}

/*
 * Builds an internal search database tied to its search, with a category and a source name.
 */
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public interface ISearchDatabaseFactory
{
    ISearchDatabaseInternal CreateDatabase(
        ISearchInternal search,
        SearchDatabaseCategory category,
        string sourceName);
}

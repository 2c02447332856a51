/*
 * Creates an internal database model for a given search, database category and source name.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

public interface ISearchDatabaseFactory
{ 
    ISearchDatabaseInternal CreateDatabase(ISearchInternal search, SearchDatabaseCategory category, string sourceName);
}

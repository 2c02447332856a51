/*
 * Exposes all searches as a DynamicData change stream keyed by string.
 */
using System.Reactive.Linq;
using DynamicData;
using Pelravel.Responder.App.Services.Search.Models;

namespace Pelravel.Responder.App.Services.Search;

public interface ISearchService
{
    IObservable<IChangeSet<ISearch, string>> ConnectToSearchChanges();
}

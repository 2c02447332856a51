/*
 * Exposes searches as a DynamicData change-set stream keyed by string.
 */
using System;
using DynamicData;
using Pelravel.Responder.Search.Services.Models;

namespace Pelravel.Responder.Search.Services;

public interface ISearchService
{
    IObservable<IChangeSet<ISearch, string>> ConnectToSearchChanges();
}

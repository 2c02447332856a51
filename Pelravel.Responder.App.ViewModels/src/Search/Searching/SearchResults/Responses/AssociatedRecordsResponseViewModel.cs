/*
 * The records associated with one RMS search result, shown after the result on its page. It holds
 * the result's associated records as they are when Initialize runs.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;

public class AssociatedRecordsResponseViewModel : BaseViewModel, IParameterizedViewModel<ISearchResult>, IDestructible
{
    public IReadOnlyCollection<IAssociatedRecord> Records { get; private set; } = [];

    public bool HasRecords { get; private set; }

    public void Initialize(ISearchResult searchResult)
    {
        Records = searchResult.AssociatedRecords?.Records ?? [];
        HasRecords = searchResult.AssociatedRecords?.HasRecords ?? false;
    }

    public void Destroy()
    {
    }
}

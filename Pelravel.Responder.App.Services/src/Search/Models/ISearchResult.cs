/*
 * Represents a structured search result made of a summary, full sections, a configured result type
 * and associated records. As an IEntitySource, it can also supply entity data.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;

namespace Pelravel.Responder.App.Services.Search.Models;

public interface ISearchResult : IBaseSearchResult, IEntitySource
{
    ISearchResultSummary Summary { get; }
    IReadOnlyCollection<ISection> Sections { get; }
    SearchResultType ResultType { get; }
    IAssociatedRecords AssociatedRecords { get; }
}

/*
 * Builds a search result summary from its spec using one injected field factory, producing a title
 * field plus separate subtitle and field collections. Subtitles and fields are each converted into
 * lists in spec order, so the summary keeps the configured ordering.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Search.Factories;

/// <inheritdoc />
public class SearchResultSummaryFactory : ISearchResultSummaryFactory
{
    private readonly IFieldFactory _searchResultSummaryFieldFactory;

    public SearchResultSummaryFactory(IFieldFactory searchResultSummaryFieldFactory)
    {
        _searchResultSummaryFieldFactory = searchResultSummaryFieldFactory;
    }

    public ISearchResultSummaryInternal CreateSearchResultSummary(SearchResultSummarySpec spec)
    {
        var title = _searchResultSummaryFieldFactory.CreateField(spec.Title);
        var subtitles = ToSummaryFields(spec.Subtitles);
        var fields = ToSummaryFields(spec.Fields);

        return new SearchResultSummary(title, subtitles, fields);
    }

    /// <summary>
    /// An empty spec collection gives an empty list, and the same factory builds both subtitles and
    /// fields.
    /// </summary>
    private IReadOnlyCollection<IInternalPrimitiveField> ToSummaryFields(ICollection<ISearchResultSummaryFieldSpec> fields) =>
        fields.Select(field => _searchResultSummaryFieldFactory.CreateField(field)).ToList();
}

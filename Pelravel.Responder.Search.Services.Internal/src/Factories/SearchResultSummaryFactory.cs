/*
 * Builds the summary model for a search result spec: one main field from the title spec, plus
 * separate subtitle and field lists, all created through the same injected field factory.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal.Factories;

public class SearchResultSummaryFactory(
	IFieldFactory searchResultSummaryFieldFactory) : ISearchResultSummaryFactory
{
	private readonly IFieldFactory _searchResultSummaryFieldFactory = searchResultSummaryFieldFactory;

	public ISearchResultSummaryInternal CreateSearchResultSummary(SearchResultSummarySpec spec)
	{
		var mainField = _searchResultSummaryFieldFactory.CreateField(spec.Title);
		var subtitleFields = ToSummaryFields(spec.Subtitles);
		var fields = ToSummaryFields(spec.Fields);

		return new global::Pelravel.Responder.Search.Services.Internal.Models.SearchResultSummary(
			mainField,
			subtitleFields,
			fields
		);
	}

	private IReadOnlyCollection<IInternalPrimitiveField> ToSummaryFields(ICollection<ISearchResultSummaryFieldSpec> fields)
	{
		// Keeps the spec's order and materializes the list, so the fields are created once here
		// rather than on each enumeration.
		return fields.Select(field => _searchResultSummaryFieldFactory.CreateField(field)).ToList();
	}
}

/*
 * Declares a summary field assembled from other summary fields and rendered through a
 * concatenating display.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound;

public interface ICompoundSearchResultSummaryFieldSpec : ISearchResultSummaryFieldSpec, IPrimitiveProducingFieldSpec, ICompositeFieldSpec
{
	ConcatenateCompoundSearchResultDisplay Display { get; }

	/// <summary>
	/// SummaryFields is a mutable List typed by the general summary-field interface, so it can hold
	/// further compound fields and nest to any depth. It is separate from the Fields collection
	/// inherited from ICompositeFieldSpec.
	/// </summary>
	List<ISearchResultSummaryFieldSpec> SummaryFields { get; }
}

/*
 * Describes a summary field built from other summary fields; it is at once a summary field spec, a
 * primitive-producing field spec and a composite field spec.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound
{
    public interface ICompoundSearchResultSummaryFieldSpec : ISearchResultSummaryFieldSpec,
        Pelravel.Responder.Core.Configuration.Models.Shared.Field.IPrimitiveProducingFieldSpec,
        Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite.ICompositeFieldSpec
    {
        Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat.ConcatenateCompoundSearchResultDisplay? Display
        {
            get;
        }

        /// <summary>
        /// Nested summary fields may themselves be compound, since this interface is itself an
        /// ISearchResultSummaryFieldSpec.
        /// </summary>
        System.Collections.Generic.List<ISearchResultSummaryFieldSpec> SummaryFields
        {
            get;
        }
    }
}

/*
 * Combines a search input form's destination rules into one list. The constructor builds one
 * evaluator per Always or When rule, binding When conditions to the given node. Evaluate then
 * merges their results.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Search.Models.Destinations
{
    /// <inheritdoc />
    public class SearchDestinationEvaluator : BaseSearchDestinationEvaluator
    {
        private readonly IPredicateFactory _predicateFactory;
        private readonly SearchInputFormSpec _formSpec;
        private readonly INode _node;
        private readonly List<BaseSearchDestinationEvaluator> _evaluators;

        public SearchDestinationEvaluator(IPredicateFactory predicateFactory, SearchInputFormSpec formSpec, INode node)
        {
            _predicateFactory = predicateFactory;
            _formSpec = formSpec;
            _node = node;
            // Materialised once, so predicates are created only at construction and reused on
            // every Evaluate.
            _evaluators = CreateDestinationConfigEvaluators().ToList();
        }

        private IEnumerable<BaseSearchDestinationEvaluator> CreateDestinationConfigEvaluators()
        {
            foreach (var destination in _formSpec.Destinations)
            {
                switch (destination)
                {
                    case AlwaysDestinationConfiguration always:
                        yield return new AlwaysSearchDestinationEvaluator(always);
                        break;
                    case WhenDestinationConfiguration whenDestination:
                        yield return new WhenSearchDestinationEvaluator(whenDestination, _predicateFactory.CreatePredicate(whenDestination.Condition, _node));
                        break;
                    default:
                        // Rule types other than Always and When are skipped and add no
                        // destinations.
                        continue;
                }
            }
        }

        /// <inheritdoc />
        public override IReadOnlyList<string> Evaluate()
        {
            // Concatenates in rule order and removes repeats, keeping the first position. Always
            // [A, B] plus a true When [B, C] gives [A, B, C]; if the When is false, the result is
            // [A, B].
            return _evaluators.SelectMany(x => x.Evaluate()).Distinct().ToList();
        }
    }
}

/*
 * Combines the destination rules of one search input form. Construction creates one child
 * evaluator per configured entry: an unconditional one for Always entries, and a conditional one
 * for When entries, whose predicate is built against the given form node. Evaluate merges the
 * children's outputs and drops duplicates.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Search.Services.Internal.Models.Destinations;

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
        // ToList runs the lazy iterator once, so predicates are created once at construction
        // rather than on every Evaluate.
        _evaluators = CreateDestinationConfigEvaluators().ToList();
    }

    private IEnumerable<BaseSearchDestinationEvaluator> CreateDestinationConfigEvaluators()
    {
        // Entries that are neither Always nor When configurations produce no evaluator and are
        // silently ignored.
        foreach (var destinationConfig in _formSpec.Destinations)
        {
            if (destinationConfig is AlwaysDestinationConfiguration alwaysDestinationConfiguration)
            {
                yield return new AlwaysSearchDestinationEvaluator(alwaysDestinationConfiguration);
            }
            else if (destinationConfig is WhenDestinationConfiguration whenDestinationConfiguration)
            {
                yield return new WhenSearchDestinationEvaluator(whenDestinationConfiguration, _predicateFactory.CreatePredicate(whenDestinationConfiguration.Condition, _node));
            }
        }
    }

    public override IReadOnlyList<string> Evaluate()
    {
        // Duplicates across rules are removed, so ["A","B"] from one rule and ["B","C"] from
        // another give A, B and C once each.
        return _evaluators
            .SelectMany(x => x.Evaluate())
            .Distinct()
            .ToList();
    }
}

/*
 * Destination evaluator that returns its configured destinations only when its condition is true
 * at the moment Evaluate is called.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Search.Services.Internal.Models.Destinations;

public class WhenSearchDestinationEvaluator : BaseSearchDestinationEvaluator
{
    private readonly WhenDestinationConfiguration _configuration;
    private readonly ICondition _condition;
    
    public WhenSearchDestinationEvaluator(WhenDestinationConfiguration configuration, ICondition condition)
    {
        _configuration = configuration;
        _condition = condition;
    }

    public override IReadOnlyList<string> Evaluate()
    {
        // The condition is activated only long enough to read its current value, then deactivated
        // again, so it is live only during this read.
        _condition.Activate();
        var value = _condition.Value;
        _condition.Deactivate();
        
        if (!value)
        {
            // A false condition gives a new empty list, which contributes nothing to the merged
            // destinations.
            return new List<string>();
        }
        
        return _configuration.Destinations.ToNonNullList();
    }
}

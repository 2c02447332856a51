/*
 * Destination evaluator with no condition: every call to Evaluate returns the destinations listed
 * in its configuration.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Search.Services.Internal.Models.Destinations;

public class AlwaysSearchDestinationEvaluator : BaseSearchDestinationEvaluator
{
    private readonly AlwaysDestinationConfiguration _configuration;
    
    public AlwaysSearchDestinationEvaluator(AlwaysDestinationConfiguration configuration)
    {
        _configuration = configuration;
    }
    
    public override IReadOnlyList<string> Evaluate()
    {
        return _configuration.Destinations.ToNonNullList();
    }
}

/*
 * Common base for evaluators that produce a list of search destination names.
 */
namespace Pelravel.Responder.Search.Services.Internal.Models.Destinations;

public abstract class BaseSearchDestinationEvaluator
{
    public abstract IReadOnlyList<string> Evaluate();
}

namespace Pelravel.Responder.App.Services.Internal.Search.Models.Destinations
{
    /// <summary>
    /// Base implementation of an Evaluator for Search Destinations
    /// </summary>
    public abstract class BaseSearchDestinationEvaluator
    {
        /// <summary>
        /// Evaluates the destinations, returning a list of destinations defined by the configuration given the supplied values.
        /// </summary>
        /// <returns>The evaluated list of destinations.</returns>
        public abstract IReadOnlyList<string> Evaluate();
    }
}

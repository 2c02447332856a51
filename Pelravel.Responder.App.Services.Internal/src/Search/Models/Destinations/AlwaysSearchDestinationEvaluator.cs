/*
 * Destination evaluator with no condition: every call returns the configured destinations, passed
 * through ToNonNullList.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Search.Models.Destinations
{
    /// <inheritdoc />
    public class AlwaysSearchDestinationEvaluator : BaseSearchDestinationEvaluator
    {
        private readonly AlwaysDestinationConfiguration _configuration;

        /// <inheritdoc />
        public AlwaysSearchDestinationEvaluator(AlwaysDestinationConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <inheritdoc />
        public override IReadOnlyList<string> Evaluate()
        {
            // Reads the configuration on each call, so the result follows whatever Destinations
            // the configuration object holds.
            return _configuration.Destinations.ToNonNullList();
        }
    }
}

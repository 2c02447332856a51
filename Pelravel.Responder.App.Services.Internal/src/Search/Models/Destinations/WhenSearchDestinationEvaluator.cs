/*
 * Destination evaluator that returns its configured destinations only when its condition holds at
 * evaluation time.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Destination;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Search.Models.Destinations
{
    /// <inheritdoc />
    public class WhenSearchDestinationEvaluator : BaseSearchDestinationEvaluator
    {
        private readonly WhenDestinationConfiguration _configuration;
        private readonly ICondition _condition;

        /// <inheritdoc />
        public WhenSearchDestinationEvaluator(WhenDestinationConfiguration configuration, ICondition condition)
        {
            _configuration = configuration;
            _condition = condition;
        }

        /// <inheritdoc />
        public override IReadOnlyList<string> Evaluate()
        {
            // The condition is activated only long enough to read Value, then deactivated, so it
            // is live only during this call.
            _condition.Activate();
            var value = _condition.Value;
            _condition.Deactivate();

            // A false condition yields a new empty list, never null.
            if (!value) return new List<string>();
            return _configuration.Destinations.ToNonNullList();
        }
    }
}

/*
 * Turns configured pairs of condition and issue into live issues on a node. The dynamic values
 * report which conditions currently match, and every change in matches triggers a revalidation
 * whose issues are all the current matches. Validation always runs, whether or not the node is
 * populated.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class SpecRulesValidator : BaseMultiIssueValidator<IInternalNode>
    {
        private readonly IDynamicValues<IIssue> _dynamicIssues;

        public SpecRulesValidator(
            ICultureService cultureService,
            IPredicateFactory predicateFactory,
            ICollection<(IConditionSpec conditionSpec, IIssue issue)> conditions) : base(cultureService)
        {
            _dynamicIssues = new DynamicValues<IIssue>(predicateFactory, conditions);
        }

        public override void Activate(IInternalNode node, IFormUpdateContext context)
        {
            // The node is stored first so the Validate handler subscribed below has a node to use.
            base.Activate(node, context);

            _dynamicIssues.Activate(node, context);
            _dynamicIssues.MatchesChanged += Validate;
        }

        public override void Deactivate()
        {
            // Teardown reverses activation, with the base deactivation last.
            _dynamicIssues.Deactivate();
            _dynamicIssues.MatchesChanged -= Validate;

            base.Deactivate();
        }

        protected override bool IsValidationRequired(IInternalNode node, IFormUpdateContext context) =>
            true;

        /// <summary>
        /// An empty match set makes the base resolve all issues.
        /// </summary>
        protected override IEnumerable<IIssue> GetIssues(IInternalNode node, IFormUpdateContext context) =>
            _dynamicIssues.GetAllMatches();
    }
}

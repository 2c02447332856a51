/*
 * Raises an issue for each configured condition that currently matches a node. Conditions are
 * tracked by dynamic values built from the predicate factory, and the node is validated again
 * whenever the set of matches changes.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour 
{
    public class SpecRulesValidator : BaseMultiIssueValidator<IInternalNode>
    {
        private readonly IDynamicValues<IIssue> _dynamicIssues;

        public SpecRulesValidator(ICultureService cultureService, IPredicateFactory predicateFactory,
            ICollection<(IConditionSpec, IIssue)> conditions) : base(cultureService)
        {
            // Each condition spec is paired with the issue to raise while it matches.
            _dynamicIssues = new DynamicValues<IIssue>(predicateFactory, conditions);
        }

        public override void Activate(IInternalNode node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            // Dynamic values are activated before MatchesChanged is hooked up, and any matches
            // already present are picked up by the base activation's validation.
            _dynamicIssues.Activate(node, context);
            _dynamicIssues.MatchesChanged += Validate;
        }

        /// <summary>
        /// Tears down the dynamic values and unhooks the event before base deactivation.
        /// </summary>
        public override void Deactivate()
        {
            _dynamicIssues.Deactivate();
            _dynamicIssues.MatchesChanged -= Validate;
            base.Deactivate();
        }

        protected override bool IsValidationRequired(IInternalNode node, IFormUpdateContext? context)
        {
            // Always validates, because the issues come entirely from the matches and are empty
            // when none match.
            return true;
        }

        protected override IEnumerable<IIssue> GetIssues(IInternalNode node, IFormUpdateContext? context)
        {
            return _dynamicIssues.GetAllMatches();
        }
    }
}

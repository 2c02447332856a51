/*
 * Validator base that tracks several issues at once and reports only the difference to the node,
 * so issues that persist between runs are neither removed nor re-added. Subclasses supply the
 * issues; an empty or null result, or a node that needs no validation, resolves all tracked
 * issues.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public abstract class BaseMultiIssueValidator<TNode> : BaseValidator<TNode> where TNode : IInternalNode
    {
        private HashSet<IIssue> _issues;

        protected BaseMultiIssueValidator(ICultureService cultureService) : base(cultureService)
        {
            _issues = new HashSet<IIssue>();
        }

        public override void Validate(TNode node, IFormUpdateContext context)
        {
            if (IsValidationRequired(node, context))
            {
                var issues = GetIssues(node, context)?.ToHashSet();
                if (issues != null && issues.Count > 0)
                {
                    // For previous {A, B} and new {B, C}: rem is [A], add is [C], and B stays
                    // untouched on the node.
                    var rem = _issues.Where(x => !issues.Contains(x)).ToList();
                    var add = issues.Where(x => !_issues.Contains(x)).ToList();

                    // Inform node of issues
                    node.InternalIssues.Update(rem, add, context);
                    _issues = issues;
                    return;
                }
            }
            // Resolve issue
            Resolve(node, context);
        }

        /// <summary>
        /// Removes every tracked issue from the node and starts again with an empty set.
        /// </summary>
        protected void Resolve(TNode node, IFormUpdateContext context)
        {
            // Resolve issue
            node.InternalIssues.Update(_issues.ToList(), null, context);
            _issues = new HashSet<IIssue>();
        }

        protected abstract IEnumerable<IIssue>? GetIssues(TNode node, IFormUpdateContext context);

        /// <summary>
        /// Base disposal deactivates first; the issues still tracked are then disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _issues.ForEach(x => x.Dispose());
        }
    }
}

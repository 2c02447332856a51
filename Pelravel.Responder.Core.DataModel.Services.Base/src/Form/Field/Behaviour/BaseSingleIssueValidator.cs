/*
 * Validator base holding at most one issue per node. It swaps that issue on the node only when the
 * new one differs by value equality, and removes it when validation is no longer required or finds
 * nothing.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public abstract class BaseSingleIssueValidator<TNode> : BaseValidator<TNode> where TNode : IInternalNode
    {
        private IIssue? _issue;

        protected BaseSingleIssueValidator(ICultureService cultureService) : base(cultureService)
        {
        }

        protected abstract IIssue? GetIssue(TNode node, IFormUpdateContext context);

        public override void Validate(TNode node, IFormUpdateContext context)
        {
            if (IsValidationRequired(node, context))
            {
                var issue = GetIssue(node, context);
                if (issue != null)
                {
                    // An equal issue from a repeated run leaves the node untouched, avoiding
                    // remove-and-add churn.
                    if (!Equals(_issue, issue))
                    {
                        // Inform node of different issue
                        node.InternalIssues.Update(_issue == null ? null : new[] {_issue}, new[] {issue}, context);
                        _issue = issue;
                    }
                    return;
                }
            }
            // Resolve issue
            Resolve(node, context);
        }

        /// <summary>
        /// Removal happens only when an issue is held, so repeated resolves are harmless.
        /// </summary>
        protected void Resolve(TNode node, IFormUpdateContext context)
        {
            if (_issue != null)
            {
                // Resolve issue
                node.InternalIssues.Remove(_issue, context);
                _issue = null;
            }
        }

        /// <summary>
        /// After deactivation through the base, the held issue, if any, is disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _issue?.Dispose();
        }
    }
}

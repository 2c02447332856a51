/*
 * Keeps at most one issue on the node. It swaps that issue for a new one only when they differ,
 * and removes it when validation is not required or finds nothing.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public abstract class BaseSingleIssueValidator<TNode> : BaseValidator<TNode> where TNode : IInternalNode
{
    private IIssue _issue;
    
    protected BaseSingleIssueValidator(ICultureService cultureService) : base(cultureService)
    {
    }

    protected abstract IIssue GetIssue(TNode node, IFormUpdateContext context);

    public override void Validate(TNode node, IFormUpdateContext context)
    {
        if (IsValidationRequired(node, context))
        {
            var issue = GetIssue(node, context);
            if (issue != null)
            {
                // An equal issue causes no node update; a different one is swapped in a single
                // Update call that removes the old issue, if any, and adds the new one.
                if (!Equals(_issue, issue))
                {
                    node.InternalIssues.Update(_issue != null ? new[] { _issue } : null, [issue], context);
                    _issue = issue;
                }
            }
            else
            {
                Resolve(node, context);
            }
        }
        else
        {
            Resolve(node, context);
        }
    }

    protected void Resolve(TNode node, IFormUpdateContext context)
    {
        // Does nothing when no issue is held, so repeated resolves leave the node alone.
        if (_issue != null)
        {
            node.InternalIssues.Remove(_issue, context);
            _issue = null;
        }
    }
    
    public override void Dispose()
    {
        base.Dispose();
        _issue?.Dispose();
    }
}

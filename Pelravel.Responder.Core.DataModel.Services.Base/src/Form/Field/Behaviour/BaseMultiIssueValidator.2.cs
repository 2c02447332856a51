/*
 * Keeps a node's issue list in step with a validator that can report several issues at once. Each
 * Validate computes the current set, and only the difference from the set added last time is sent
 * to the node.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public abstract class BaseMultiIssueValidator<TNode> : BaseValidator<TNode> where TNode : IInternalNode
{
    /// <summary>
    /// Issues this validator has added to the node and not yet removed; it is the baseline for the
    /// next diff.
    /// </summary>
    private HashSet<IIssue> _issues;
    
    protected BaseMultiIssueValidator(ICultureService cultureService) : base(cultureService)
    {
        _issues = [];
    }

    protected abstract IEnumerable<IIssue> GetIssues(TNode node, IFormUpdateContext context);

    public override void Validate(TNode node, IFormUpdateContext context)
    {
        if (IsValidationRequired(node, context))
        {
            var issues = GetIssues(node, context)?.ToHashSet();
            if (issues is { Count: > 0 })
            {
                // Example: previous {A,B} and new {B,C} remove A and add C, leaving B untouched on
                // the node.
                var issuesToRemove = _issues.Where(x => !issues.Contains(x)).ToList();
                var issuesToAdd = issues.Where(x => !_issues.Contains(x)).ToList();
                node.InternalIssues.Update(issuesToRemove, issuesToAdd, context);
                _issues = issues;
            }
            else
            {
                // A null or empty result withdraws every issue this validator added.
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
        node.InternalIssues.Update(_issues.ToList(),null, context);
        _issues = [];
    }

    public override void Dispose()
    {
        base.Dispose();
        _issues.ForEach(x => x.Dispose());
    }
}

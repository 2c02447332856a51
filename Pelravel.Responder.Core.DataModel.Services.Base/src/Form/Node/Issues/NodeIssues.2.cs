/*
 * Holds a node's validation issues in a sorted set, with cached flags for any error, any
 * incomplete issue and the union of blocked stages, all recomputed after each change. Reads and
 * writes lock on the root node's lock when one is reachable. Each change may log a warning for a
 * hidden invalid node and hands the internal and public change events to the update context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;

public class NodeIssues : IInternalNodeIssues
{
    public event EventHandler IssuesChanged;
    public event InternalUpdateEvent<IFormUpdateContext> InternalIssuesChanged;

    private readonly ILogger _logger;
    private readonly IInternalNode _node;
    /// <summary>
    /// Ordered by the issues' own comparison, so PriorityIssue is the first element; an issue that
    /// compares equal to one already present is not added.
    /// </summary>
    private readonly SortedSet<IIssue> _issues;

    private bool _hasError = false;
    private bool _hasIncomplete = false;
    private CompletenessStage _blockedStages = CompletenessStage.None;

    public NodeIssues(ILogger logger, IInternalNode node)
    {
        _logger = logger;
        _node = node;
        _issues = [];
    }

    public IReadOnlyCollection<IIssue> Issues
    {
        get
        {
            lock (Lock)
            {
                // Returns a copy taken under the lock, so callers can enumerate it while the set
                // changes.
                return _issues.ToList();
            }
        }
    }

    public IIssue PriorityIssue
    {
        get
        {
            lock (Lock)
            {
                return _issues.FirstOrDefault();
            }
        }
    }

    public void Add(IIssue issue, IFormUpdateContext context)
    {
        lock (Lock)
        {
            // Events fire only when the set actually changed; adding a duplicate or removing an
            // absent issue is silent.
            if (_issues.Add(issue))
            {
                OnIssuesChanged(context);
            }
        }
    }

    public void Remove(IIssue issue, IFormUpdateContext context)
    {
        lock (Lock)
        {
            if (_issues.Remove(issue))
            {
                OnIssuesChanged(context);
            }
        }
    }

    public void Update(
        IReadOnlyList<IIssue> issuesToRemove,
        IReadOnlyList<IIssue> issuesToAdd,
        IFormUpdateContext context)
    {
        // Skips all work, including events, when both lists are null or empty.
        if ((issuesToRemove != null && issuesToRemove.Count > 0) ||
            (issuesToAdd != null && issuesToAdd.Count > 0))
        {
            lock (Lock)
            {
                // Removals run before additions, so an issue present in both lists ends up in the
                // set.
                issuesToRemove?.ForEach(x => _issues.Remove(x));
                issuesToAdd?.ForEach(x => _issues.Add(x));
                OnIssuesChanged(context);
            }
        }
    }

    public bool HasError()
    {
        lock (Lock)
        {
            return _hasError;
        }
    }

    public bool HasIncomplete()
    {
        lock (Lock)
        {
            return _hasIncomplete;
        }
    }

    public CompletenessStage BlockedStages()
    {
        lock (Lock)
        {
            return _blockedStages;
        }
    }

    /// <summary>
    /// Falls back to this instance when the node or its root is missing, so a detached node can
    /// still lock.
    /// </summary>
    private object Lock => _node?.RootNodeInternal?.Lock ?? this;

    private void OnIssuesChanged(IFormUpdateContext context)
    {
        var hasError = false;
        var hasIncomplete = false;
        var blockedStages = CompletenessStage.None;
        
        // Example: an Incomplete issue blocking stage X and an Error issue blocking stage Y set
        // both flags and give blocked stages X|Y.
        foreach (var i in _issues)
        {
            hasError = hasError || i.Severity == ValidationSeverity.Error;
            hasIncomplete = hasIncomplete || i.Severity == ValidationSeverity.Incomplete;
            blockedStages |= i.BlockedStages;
        }

        _hasError = hasError;
        _hasIncomplete = hasIncomplete;
        _blockedStages = blockedStages;

        if (ShouldLog())
        {
            _logger.LogWarning(
                "Hidden field {fieldName} is not valid. Has error: {hasError}, Blocked stages: {blockedStages} ",
                _node.Name, _hasError, _blockedStages);
        }

        context.FireEvent(InternalIssuesChanged);
        context.FireEventPostUpdate(IssuesChanged, this);
    }

    private bool ShouldLog()
    {
        // Warns only for nodes that are not visible yet still carry an error or block a stage.
        return (_hasError || _blockedStages != CompletenessStage.None) && !_node.IsVisible;
    }

    public void Dispose()
    {
        lock (Lock)
        {
            // Disposes and clears the issues without recomputing flags or raising events.
            _issues.ForEach(i => i.Dispose());
            _issues.Clear();
        }
    }
}

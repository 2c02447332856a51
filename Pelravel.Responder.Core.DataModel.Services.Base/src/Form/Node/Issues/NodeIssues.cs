/*
 * Tracks the issues raised on one form node and derives severity flags and blocked stages from
 * them. The stored issues are kept whatever the visibility, but every effective query reports
 * nothing while the node is hidden. Changes to the set and to the node's visibility raise the
 * internal event at once and the public event after the update. All access locks on the root
 * node's shared lock when there is one.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;

public class NodeIssues : IInternalNodeIssues
{
    private readonly ILogger _logger;
    private readonly IInternalNode _node;
    /// <summary>
    /// Ordered by the issues' own comparison and free of duplicates, so an issue comparing equal to
    /// one already present is not added. The first element serves as the priority issue.
    /// </summary>
    private readonly SortedSet<IIssue> _issues = [];
    /// <summary>
    /// These summaries are recomputed from the whole set on every change, so they always match
    /// _issues.
    /// </summary>
    private bool _hasError = false;
    private bool _hasIncomplete;
    private bool _hasInformation;
    private CompletenessStage _blockedStages;

    public NodeIssues(ILogger logger, IInternalNode node)
    {
        _logger = logger;
        _node = node;
        _node.InternalVisibilityChanged += NodeOnInternalVisibilityChanged;
    }

    public event EventHandler? EffectiveIssuesChanged;
    public event InternalUpdateEvent<IFormUpdateContext>? InternalEffectiveIssuesChanged;
    
    public IReadOnlyCollection<IIssue> IntrinsicIssues
    {
        get
        {
            lock (Lock)
            {
                // Returns a copy so callers can enumerate it outside the lock.
                return _issues.ToList();
            }
        }
    }

    public IReadOnlyCollection<IIssue> EffectiveIssues
    {
        get
        {
            lock (Lock)
            {
                return _node.IsVisible ? _issues.ToList() : [];
            }
        }
    }

    public IIssue? PriorityEffectiveIssue
    {
        get
        {
            lock (Lock)
            {
                return _node.IsVisible ? _issues.FirstOrDefault() : null;
            }
        }
    }

    public void Add(IIssue issue, IFormUpdateContext context)
    {
        lock (Lock)
        {
            // Recomputes and notifies only when the set really changes, so adding an issue that is
            // already present is silent.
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

    /// <summary>
    /// Removes before adding, so an issue in both lists ends up present. Notifies once per batch
    /// whenever either list is non-empty.
    /// </summary>
    public void Update(IReadOnlyList<IIssue>? issuesToRemove, IReadOnlyList<IIssue>? issuesToAdd,
        IFormUpdateContext context)
    {
        if ((issuesToRemove == null || issuesToRemove.Count <= 0) &&
            (issuesToAdd == null || issuesToAdd.Count <= 0)) return;

        lock (Lock)
        {
            issuesToRemove?.ForEach(x => _issues.Remove(x));
            issuesToAdd?.ForEach(x => _issues.Add(x));

            OnIssuesChanged(context);
        }
    }

    public bool HasError()
    {
        lock (Lock)
        {
            return _node.IsVisible && _hasError;
        }
    }

    public bool HasIncomplete()
    {
        lock (Lock)
        {
            return _node.IsVisible && _hasIncomplete;
        }
    }

    public bool HasInformation()
    {
        lock (Lock)
        {
            return _node.IsVisible && _hasInformation;
        }
    }

    public CompletenessStage BlockedStages()
    {
        lock (Lock)
        {
            return _node.IsVisible ? _blockedStages : 0;
        }
    }

    /// <summary>
    /// Falls back to this instance while the node has no root.
    /// </summary>
    private object Lock => _node?.RootNodeInternal?.Lock ?? this;

    private void OnIssuesChanged(IFormUpdateContext context)
    {
        var hasError = false;
        var hasIncomplete = false;
        var hasInformation = false;
        CompletenessStage blockedStages = 0;

        foreach (var issue in _issues)
        {
            hasError = hasError || issue.Severity == ValidationSeverity.Error;
            hasIncomplete = hasIncomplete || issue.Severity == ValidationSeverity.Incomplete;
            hasInformation = hasInformation || issue.Severity == ValidationSeverity.Information;
            // Blocked stages combine by bitwise OR: one issue blocking stage A and another
            // blocking stage B give A|B.
            blockedStages |= issue.BlockedStages;
        }

        _hasError = hasError;
        _hasIncomplete = hasIncomplete;
        _hasInformation = hasInformation;
        _blockedStages = blockedStages;

        LogIfHiddenAndBlocked(context);

        // A hidden node's effective issues stay empty whatever the set holds, so there is nothing
        // to announce.
        if (_node.IsVisible)
        {
            OnEffectiveIssuesChanged(context);
        }
    }

    private void NodeOnInternalVisibilityChanged(IFormUpdateContext context)
    {
        LogIfHiddenAndBlocked(context);
        // Always notifies, because showing or hiding the node flips every effective query at once.
        OnEffectiveIssuesChanged(context);
    }

    private void LogIfHiddenAndBlocked(IFormUpdateContext context)
    {
        // Warns when a hidden node still holds an error or a blocking issue, which hiding would
        // otherwise suppress unseen.
        if (IsHiddenAndBlocked())
        {
            _logger.LogWarning(
                "Hidden field {fieldName} with root node {rootNodeName} is not valid. Has error: {hasError}, Blocked stages: {blockedStages} ",
                _node.Name, _node.RootNodeInternal?.Name, _hasError, _blockedStages);
        }
    }

    private void OnEffectiveIssuesChanged(IFormUpdateContext context)
    {
        context.FireEvent(InternalEffectiveIssuesChanged);
        context.FireEventPostUpdate(EffectiveIssuesChanged, this);
    }

    private bool IsHiddenAndBlocked() => (_hasError || _blockedStages != 0) && !_node.IsVisible;

    public void Dispose()
    {
        lock (Lock)
        {
            _node.InternalVisibilityChanged -= NodeOnInternalVisibilityChanged;
            // The set owns its issues, so disposal disposes each one before clearing it.
            _issues.ForEach(i => i.Dispose());
            _issues.Clear();
        }
    }
}

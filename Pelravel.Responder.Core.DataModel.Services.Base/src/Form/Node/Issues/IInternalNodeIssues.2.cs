/*
 * Disposable internal issue list of a node: issues are added, removed, or swapped in one Update
 * call, with queries for errors, incompleteness and blocked stages.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;

public interface IInternalNodeIssues : INodeIssues, IDisposable
{
    event InternalUpdateEvent<IFormUpdateContext> InternalIssuesChanged;

    void Add(IIssue issue, IFormUpdateContext context);
    void Remove(IIssue issue, IFormUpdateContext context);
    /// <summary>
    /// Removals come before additions in the parameter list; both are read-only lists.
    /// </summary>
    void Update(IReadOnlyList<IIssue> issuesToRemove, IReadOnlyList<IIssue> issuesToAdd, IFormUpdateContext context);

    bool HasError();
    bool HasIncomplete();

    CompletenessStage BlockedStages();
}

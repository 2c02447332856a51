/*
 * Extends the public node issues view with the operations a node uses to change its issues during
 * an update. Every mutation takes an IFormUpdateContext, and InternalEffectiveIssuesChanged hands
 * its listeners the context of the edit that caused the change.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues
{
    /// <summary>
    /// Describes the interactions required to get, modify, and observe the state of <see cref="IInternalNode"/> issues with
    /// multi-stage thread safety.
    /// </summary>
    public interface IInternalNodeIssues : Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues.INodeIssues
    {
        event InternalUpdateEvent<IFormUpdateContext> InternalEffectiveIssuesChanged;

        void Add(Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues.IIssue issue, IFormUpdateContext context);
        void Remove(Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues.IIssue issue, IFormUpdateContext context);
        /// <summary>
        /// Applies the removals and additions as one batch under a single context, instead of
        /// separate Add and Remove calls.
        /// </summary>
        void Update(IReadOnlyList<Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues.IIssue> issuesToRemove, IReadOnlyList<Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues.IIssue> issuesToAdd, IFormUpdateContext context);


        bool HasError();
        bool HasIncomplete();
        bool HasInformation();

        CompletenessStage BlockedStages();
    }
}

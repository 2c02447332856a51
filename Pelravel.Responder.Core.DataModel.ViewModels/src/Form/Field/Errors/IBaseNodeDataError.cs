/*
 * Adds to node error state the completeness stages its issues block. Since Incomplete means no
 * stage is blocked, comparing BlockedStages with Incomplete tells whether this node, counting
 * descendants' issues, blocks any stage.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

public interface IBaseNodeDataError : IBaseDataError
{
    /// <summary>
    /// Indicates which (if any) completeness stages are "blocked" by this node's <see cref="IBaseDataError.AllIssues" />.
    /// If there are no issues blocking a stage, this value will be <see cref="CompletenessStage.Incomplete" />;
    /// otherwise, the value will be at least the least strict of the issues (per <see cref="NodeIssue.Stage" />, there
    /// can be up to 4 potential values, not including <see cref="CompletenessStage.Incomplete" />.)
    /// </summary>
    CompletenessStage BlockedStages { get; }
}

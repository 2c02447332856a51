using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface INodeCompleteStatus
{
    event EventHandler CompleteStatusChanged;


    /// <summary>
    ///     A value indicating which completeness stages are blocked from running by this node.
    /// </summary>
    CompletenessStage BlockedStages { get; }

    bool IsBlocked { get; }

    bool IsComplete { get; }

    bool IsPopulated { get; }

    /// <summary>
    ///     A value denoting whether any input has been made by the person completing the form.
    /// </summary>
    bool IsDefault { get; }

    bool IsValid { get; }
}

/*
 * Contract for how far a form node has been filled in: the stages it still blocks, a scale of
 * flags from populated through complete, and whether its fields satisfy their schema rules.
 * CompleteStatusChanged fires after BlockedStages is updated, so handlers already see the new
 * stages. Each flag is a separate reading of the same node state, and callers that cache them can
 * refresh them on that event.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface INodeCompleteStatus
{
    /// <summary>
    /// Event triggered when the form node complete status changes, invoked after BlockedStages is updated.
    /// This does not propagate IncompleteRequiredValue issues from descendants.
    /// Subscribe to this event to react to changes in form complete status.
    /// </summary>
    event EventHandler CompleteStatusChanged;
    
    /// <summary>
    /// The lifecycle stages at which this node is incomplete.
    /// Associated with issues tied to incomplete required values.
    /// </summary>
    public CompletenessStage BlockedStages { get; }
    
    /// <summary>
    /// Whether the node is blocked at the resolve lifecycle stage, where the only issues of the node are incomplete required values.
    /// This is just a convenience property, more directly equivalent to: <code>BlockedStages >= CompletenessStage.Resolve;</code>
    /// </summary>
    public bool IsBlocked { get; }
    
    /// <summary>
    /// Whether the node is populated to its maximum potential.
    /// </summary>
    public bool IsComplete { get; }
    
    
    /// <summary>
    /// Whether the node is populated to a minimum viable baseline.
    /// Currently, equivalent to StageStatus compliant to [NonFinal, Final, Submit], and any issues of any severity.
    /// </summary>
    public bool HasInformation { get; }
    
    /// <summary>
    /// Whether the node is populated at all. Anything with information, at all, will be considered populated.
    /// </summary>
    public bool IsPopulated { get; }

    public bool IsDefault { get; }
    
    /// <summary>
    /// Whether all the node's description's fields are consistent with their schema rules.
    /// </summary>
    public bool IsValid { get; }
}

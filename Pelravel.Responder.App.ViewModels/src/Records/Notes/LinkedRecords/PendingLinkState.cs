/*
 * Linked is the zero default, so an unset value reads as having no pending change.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;

/// <summary>
/// Indicates what state the pending link is in.
/// This state represents how Officer input differs from what the server knows.
/// </summary>
public enum PendingLinkState
{
    Linked, // No pending changes
    PendingUnlink, // Unlink is pending
    PendingLink, // Link is pending
    Conflicted, // Link has been made offline but in the interim the server has made a matching link
}

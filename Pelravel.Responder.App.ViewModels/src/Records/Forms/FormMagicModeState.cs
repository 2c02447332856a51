/*
 * Stages of a form's issue-resolution panel, as bit values.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public enum FormMagicModeState
{
    ResolvingOffline = 0,
    PendingOnline = 1 << 0,
    ResolvingOnline = 1 << 1,
    ValidatingOnline = 1 << 2,
    Resolved = 1 << 3,

    /// <summary>
    /// Value 6, the union of ResolvingOnline (2) and ValidatingOnline (4).
    /// </summary>
    KnownIssues = ResolvingOnline | ValidatingOnline,
}

/*
 * Three workspace buckets for forms, told apart by completion, pending validation and whether the
 * user archived the to-do.
 */
namespace Pelravel.Responder.App.Services.Records.Model;

/// <summary>
/// Default is the zero value, so an unset WorkspaceState reads as Default.
/// </summary>
public enum WorkspaceState
{
    /// <summary>
    /// Work that needs to be done and is explicitly not complete AND the ToDo has not been 
    /// archived by the user. This also includes work that is completed but still needs
    /// validation AND the ToDo has not been archived by the user.
    /// </summary>
    Default,

    /// <summary>
    /// Work that needs to be done and is explicitly not complete OR the ToDo has been archived
    /// by the user. This also includes work that is completed but still needs validation OR
    /// the ToDo has been archived by the user.
    /// </summary>
    UserToDo,

    /// <summary>
    /// Work that explicitly has been marked as complete AND the ToDo has not been been
    /// archived by the user unless the form which has been explicitly issued via
    /// review. Work that has been issued, regardless of ToDo override.
    /// </summary>
    UserArchive
}

namespace Pelravel.Responder.Records.ViewModels.Notes.Workspace
{
    /// <summary>
    /// Determines the current display type of the note workspace
    /// </summary>
    public enum NoteWorkspaceDisplayType
    {
        None = 0,
        TextOnly = 1,
        MediaOnly = 2,
        TextAndMedia = 3
    }
}

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords
{
    /// <summary>
    /// The pending link state of EditableNoteLink (e.g. linked, pending link, pending unlink)
    /// </summary>
    public enum PendingLinkState
    {
        /// <summary>
        /// The link is linked
        /// </summary>
        Linked = 0,

        /// <summary>
        /// The linked is pending unlinking
        /// </summary>
        PendingUnlink = 1,

        /// <summary>
        /// The link is pending linking
        /// </summary>
        PendingLink = 2,

        /// <summary>
        /// The link is conflicted.
        /// </summary>
        Conflicted = 3
    }
}

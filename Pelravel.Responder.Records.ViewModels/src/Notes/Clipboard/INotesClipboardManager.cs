namespace Pelravel.Responder.Records.ViewModels.Notes.Clipboard
{
    public interface INotesClipboardManager
    {
        /// <summary>
        /// Whether clipboard contains text or not.
        /// </summary>
        bool ContainsText();

        /// <summary>
        /// Gets the notes text contained in clipboard.
        /// </summary>
        /// <returns></returns>
        string GetText();

        /// <summary>
        /// Whether clipboard contains note or not.
        /// </summary>
        /// <returns></returns>
        bool ContainsNoteData();

        /// <summary>
        /// Gets the note data contained in clipboard.
        /// </summary>
        T GetNoteData<T>() where T : class;

        /// <summary>
        /// Puts note data to clipboard.
        /// </summary>
        void SetNoteData<T>(T data, string text) where T : class;
    }
}

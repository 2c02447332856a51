/*
 * Wraps the application clipboard so that note data is stored under a private key together with a
 * plain-text copy. Note-aware code reads the typed data back, while any other paste target sees
 * only the text. When the manager is constructed, and when a session starts or ends, any stored
 * note data is removed and only the text is kept.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;

namespace Pelravel.Responder.Records.ViewModels.Notes.Clipboard
{
    public class NotesClipboardManager : INotesClipboardManager, ISessionAware
    {
        private readonly IClipboardManager _clipboardManager;
        /// <summary>
        /// Key that separates note data from other clipboard content; ContainsNoteData and
        /// GetNoteData only look under this key.
        /// </summary>
        private const string NotesClipboardDataKey = "NotesClipboardDataKey";

        public NotesClipboardManager(IClipboardManager clipboardManager)
        {
            _clipboardManager = clipboardManager;
            ClearEntryData();
        }

        public bool ContainsText()
        {
            return _clipboardManager.ContainsText();
        }

        public string GetText()
        {
            return _clipboardManager.GetText();
        }

        public bool ContainsNoteData()
        {
            return _clipboardManager.ContainsData(NotesClipboardDataKey);
        }

        public T GetNoteData<T>() where T : class
        {
            return _clipboardManager.GetData<T>(NotesClipboardDataKey);
        }

        public void SetNoteData<T>(T data, string text) where T : class
        {
            var clipboardData = new ClipboardData();
            clipboardData.SetData(NotesClipboardDataKey, data);
            // Storing text in the same data object gives plain-text consumers something to paste.
            clipboardData.SetText(text);
            _clipboardManager.SetDataObject(clipboardData);
        }

        private void ClearEntryData()
        {
            if (_clipboardManager.ContainsData(NotesClipboardDataKey))
            {
                // The text is read before Clear so it can be put back once the note data is gone.
                var text = GetText();
                _clipboardManager.Clear();
                _clipboardManager.SetText(text, sessionStart: false);
            }
        }

        public void SessionStarting()
        {
            ClearEntryData();
        }

        public void SessionEnding()
        {
            ClearEntryData();
        }
    }
}

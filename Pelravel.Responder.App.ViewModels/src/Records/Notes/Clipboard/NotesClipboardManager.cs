/*
 * Wraps the clipboard for copying note content. Note data is stored under one fixed key together
 * with plain text. Any such note data is stripped on construction and whenever a session starts or
 * ends, leaving just the text.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Clipboard;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Clipboard;

public class NotesClipboardManager : INotesClipboardManager, ISessionAware
{
    private readonly IClipboardManager _clipboardManager;
        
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
        // Data and text go into one object, so pasting elsewhere gets the text while note views
        // can read the data by key.
        var clipboardData = new ClipboardData();

        clipboardData.SetData(NotesClipboardDataKey, data);
        clipboardData.SetText(text);

        _clipboardManager.SetDataObject(clipboardData);
    }
        
    private void ClearEntryData()
    {
        // Acts only when note data is present: it reads the text, clears the whole clipboard, then
        // writes the text back, so plain text survives and note data does not.
        if (_clipboardManager.ContainsData(NotesClipboardDataKey))
        {
            var text = GetText();
            _clipboardManager.Clear();
            _clipboardManager.SetText(text, false);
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

/*
 * Offers paired checks and reads for plain text and for typed note data. A single write stores
 * note data together with its text form, so a paste target can read either.
 */
namespace Pelravel.Responder.App.ViewModels.Records.Notes.Clipboard;

/// <summary>
/// Abstraction of a clipboard interface ensuring text and media items can be passed between Notes as Note items.
/// Clipboard at present only supports one level of de-serialization, but this clipboard should
/// abstract the cast/convert as needed.
/// </summary>
public interface INotesClipboardManager
{
    #region Text Related Methods

    bool ContainsText();
    string GetText();

    #endregion

    #region Json Related Methods

    bool ContainsNoteData();
    T GetNoteData<T>()
        where T : class;
    void SetNoteData<T>(T data, string text)
        where T : class;

    #endregion
}

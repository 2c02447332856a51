/*
 * Clipboard access for plain text and keyed data. SetDataObject takes a ClipboardData filled by
 * key.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Clipboard;

public interface IClipboardManager
{
    bool ContainsText();
    void SetText(string text, bool showToast = false);
    string GetText();

    bool ContainsData(string key);
    void SetDataObject(ClipboardData data);
    T GetData<T>(string key) where T : class;
    void Clear();
}

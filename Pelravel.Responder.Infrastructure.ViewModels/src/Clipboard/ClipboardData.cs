/*
 * Gathers clipboard entries by format key so they can be passed together, for example to
 * IClipboardManager.SetDataObject.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.ViewModels.Clipboard;

public class ClipboardData
{
    private const string Text = "Text";

    private readonly Dictionary<string, object> _data;

    /// <summary>
    /// Returns the live dictionary, so it reflects later Set calls.
    /// </summary>
    public IReadOnlyDictionary<string,object> Data => _data;

    public ClipboardData()
    {
        _data = new Dictionary<string, object>();
    }
        
    public void SetText(string text)
    {
        // Stored under the "Text" key. Writing that key again through either method replaces the
        // earlier value.
        _data[Text] = text;
    }

    public void SetData(string key, object value)
    {
        _data[key] = value;
    }
}

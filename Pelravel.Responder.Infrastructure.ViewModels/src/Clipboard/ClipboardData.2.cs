/*
 * Collects clipboard payloads in a key-to-object dictionary that is exposed read-only. SetText
 * stores its value under the key "Text", so SetData with that key replaces the text, and each key
 * keeps only its last value.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Infrastructure.ViewModels.Clipboard;

public class ClipboardData
{
    private const string Text = nameof(Text);
    private readonly Dictionary<string, object> _data;

    public IReadOnlyDictionary<string, object> Data => _data;

    public ClipboardData()
    {
        _data = new Dictionary<string, object>();
    }

    public void SetText(string text)
    {
        _data[Text] = text;
    }

    public void SetData(string key, object value)
    {
        _data[key] = value;
    }
}

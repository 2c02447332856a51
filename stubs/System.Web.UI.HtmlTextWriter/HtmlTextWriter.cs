/*
 * Stand-in for System.Web.UI.HtmlTextWriter, which is not served for .NET: a small working
 * replacement with only the members the rich-text model calls. It writes HTML tags, attributes and
 * encoded text to the TextWriter it wraps.
 */
using System.IO;
using System.Net;
using System.Text;

namespace System.Web.UI;

public class HtmlTextWriter : TextWriter
{
    public const char TagRightChar = '>';

    private readonly TextWriter _writer;

    public HtmlTextWriter(TextWriter writer)
    {
        _writer = writer;
    }

    public override Encoding Encoding => _writer.Encoding;

    public override void Write(char value) => _writer.Write(value);

    public override void Write(string? value) => _writer.Write(value);

    /// <summary>Writes "&lt;tag" and leaves the tag open for attributes.</summary>
    public virtual void WriteBeginTag(string tagName)
    {
        Write('<');
        Write(tagName);
    }

    /// <summary>Writes "&lt;tag&gt;".</summary>
    public virtual void WriteFullBeginTag(string tagName)
    {
        WriteBeginTag(tagName);
        Write(TagRightChar);
    }

    /// <summary>
    /// Writes " name=&quot;value&quot;" with the value as given: callers pass attribute values that
    /// are already in their HTML form, such as an href read from HTML.
    /// </summary>
    public virtual void WriteAttribute(string name, string? value)
    {
        Write(' ');
        Write(name);
        Write("=\"");
        Write(value);
        Write('"');
    }

    /// <summary>Writes "&lt;/tag&gt;".</summary>
    public virtual void WriteEndTag(string tagName)
    {
        Write("</");
        Write(tagName);
        Write(TagRightChar);
    }

    /// <summary>Writes text with the characters that HTML reserves encoded.</summary>
    public virtual void WriteEncodedText(string? text)
    {
        Write(WebUtility.HtmlEncode(text));
    }
}

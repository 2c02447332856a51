/*
 * Link node holding only its target URL, with its visible text in the children. The URL comes from
 * href in HTML, where a missing value becomes an empty string, and from NavigateUri in XAML, where
 * it becomes null. Plain text output puts the URL before the link text.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderHyperlink : BaseInline
{
    public ResponderHyperlink()
    {
    }

    public ResponderHyperlink(HtmlNode htmlNode) : base(htmlNode)
    {
        Url = htmlNode.GetAttributeValue("href", string.Empty);
    }

    public ResponderHyperlink(XmlNode xmlNode) : base(xmlNode)
    {
        Url = xmlNode.Attributes?["NavigateUri"]?.Value;
    }

    [XmlAttribute]
    public string? Url { get; set; }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Hyperlink");
        xamlWriter.WriteAttributeString("NavigateUri", Url);
        WriteXamlChildren(xamlWriter, Children, lightMode);
        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteBeginTagWithAttribute("a", "href", ToHtmlHref(Url));
        WriteHtmlChildren(htmlWriter, Children);
        htmlWriter.WriteEndTag("a");
    }

    private static string? ToHtmlHref(string? url)
    {
        if (url == null)
        {
            return null;
        }

        var compact = new string(url.Where(c => !char.IsWhiteSpace(c) && !char.IsControl(c)).ToArray()).ToLowerInvariant();
        if (compact.StartsWith("javascript:", StringComparison.Ordinal) || compact.StartsWith("vbscript:", StringComparison.Ordinal))
        {
            return string.Empty;
        }

        // The URL is kept in its HTML form (an href read from HTML keeps its entities), so only the
        // quote that would end the attribute is encoded.
        return url.Replace("\"", "&quot;");
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        // The URL is written first, then a separator, then the text, so the target is not lost
        // when formatting is removed.
        stringWriter.Write(Url);
        stringWriter.WritePlainTextSeparator();
        WritePlainTextChildren(stringWriter, Children);
    }
}

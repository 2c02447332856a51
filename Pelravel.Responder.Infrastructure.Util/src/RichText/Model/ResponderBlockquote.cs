/*
 * Models a blockquote, which the editor stores as a Paragraph with a fixed border, padding and
 * margin. Writing it back puts those exact values on a Paragraph, matching the check in
 * IsBlockQuote on read. HTML output uses a blockquote tag, and plain text starts it on a new line.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderBlockquote : BaseBlock
{
    public ResponderBlockquote()
    {
    }

    public ResponderBlockquote(HtmlNode htmlNode) : base(htmlNode)
    {
    }

    public ResponderBlockquote(XmlNode xmlNode) : base(xmlNode)
    {
    }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Paragraph");
        WriteXamlNodeValues(xamlWriter, lightMode);
        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        // The quote's content is written as inline elements, since a Paragraph holds inlines.
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
    }

    protected override void AppendCustomXamlAttributes(Dictionary<string, string> attributes, bool lightMode)
    {
        // These strings must stay identical to those compared in IsBlockQuote, or a saved quote is
        // read back as a plain paragraph.
        attributes["BorderThickness"] = "2,0,0,0";
        attributes["BorderBrush"] = "#FFCCCCCC";
        attributes["Padding"] = "16,0,0,0";
        attributes["Margin"] = "16,16,16,16";
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        // These XAML styling keys are kept off the blockquote tag; Margin is not in the set.
        HashSet<string> xamlOnlyAttributes = new ()
        {
            "BorderThickness",
            "BorderBrush",
            "Padding",
        };
        htmlWriter.WriteBeginTagWithAttributes("blockquote", Attributes.ToHtmlAttributes(xamlOnlyAttributes));
        WriteHtmlChildren(htmlWriter, Children);
        htmlWriter.WriteEndTag("blockquote");
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        // Starts the quote on its own line before its text.
        stringWriter.WriteLine();
        WritePlainTextChildren(stringWriter, Children);
    }
}

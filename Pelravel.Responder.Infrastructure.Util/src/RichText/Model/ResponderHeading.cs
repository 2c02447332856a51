/*
 * Heading block whose level is held in Style and not in raw attributes. On read, FontSize and
 * BorderBrush are dropped from the copied attributes, and on write they are regenerated from
 * Style, so the Paragraph again passes IsHeading. HTML output picks its tag from Style.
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

public class ResponderHeading : BaseBlock
{
    public ResponderHeading()
    {
    }
    
    public ResponderHeading(HtmlNode node, ResponderHeadingStyle style) : base(node)
    {
        Style = style;
    }

    public ResponderHeading(XmlNode node, ResponderHeadingStyle style) : base(node)
    {
        Style = style;
        // Both attributes are removed because AppendCustomXamlAttributes writes them from Style;
        // keeping them would let stale source values travel with the node.
        Attributes.Attributes.Remove("FontSize");
        Attributes.Attributes.Remove("BorderBrush");
    }
    
    [XmlAttribute]
    public ResponderHeadingStyle Style { get; set; }
    
    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Paragraph");
        WriteXamlNodeValues(xamlWriter, lightMode);
        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
    }

    protected override void AppendCustomXamlAttributes(Dictionary<string, string> attributes, bool lightMode)
    {
        // Together these two values are what IsHeading needs to recognise the Paragraph as a
        // heading again.
        attributes["FontSize"] = Style.ConvertResponderToXaml();
        attributes["BorderBrush"] = Style.ConvertResponderToXamlBorderBrush();
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        string tag = Style.ConvertResponderToHtmlTag();
        htmlWriter.WriteBeginTagWithAttributes(tag, GetHtmlAttributes());
        WriteHtmlChildren(htmlWriter, Children);
        htmlWriter.WriteEndTag(tag);
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        // Starts the heading on its own line.
        stringWriter.WriteLine();
        WritePlainTextChildren(stringWriter, Children);
    }
}

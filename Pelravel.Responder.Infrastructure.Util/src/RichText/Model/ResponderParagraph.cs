/*
 * A paragraph block. In XAML it writes a Paragraph element, then its attributes and then its
 * children through BaseNode.WriteXamlNodeValues. In HTML it writes a p tag with style and class
 * attributes. In plain text it writes a new line followed by its children.
 */
using System.IO;
using System.Web.UI;
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderParagraph : BaseBlock
{
    public ResponderParagraph() { }

    public ResponderParagraph(HtmlNode htmlNode)
        : base(htmlNode) { }

    public ResponderParagraph(XmlNode xmlNode)
        : base(xmlNode) { }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Paragraph");

        WriteXamlNodeValues(xamlWriter, lightMode);

        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        // Children are written as inlines because a WPF Paragraph holds only inline content, so a
        // nested block child is written as a bare Span through WriteAsXamlInline.
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
    }


    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteBeginTagWithAttributes("p", GetHtmlAttributes());
        WriteHtmlChildren(htmlWriter, children: Children);
        htmlWriter.WriteEndTag("p");
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        stringWriter.WriteLine();
        WritePlainTextChildren(stringWriter, Children);
    }
}

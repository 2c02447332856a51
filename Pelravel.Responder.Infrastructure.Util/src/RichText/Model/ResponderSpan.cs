/*
 * An inline span that groups other inlines. It writes a XAML Span, or an HTML span with style and
 * class attributes. In plain text it writes only its children, with no separator or line break, so
 * its text runs straight into its neighbours. Nested blocks become Span elements through
 * WriteXamlChildrenAsInlines.
 */
using System.IO;
using System.Web.UI;
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderSpan : BaseInline
{
    public ResponderSpan() { }

    public ResponderSpan(HtmlNode htmlNode)
        : base(htmlNode) { }

    public ResponderSpan(XmlNode xmlNode)
        : base(xmlNode) { }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Span");
        // Only a span with no parent is the root of the output, so only that span declares the WPF
        // presentation namespace and whitespace preservation, and nested elements inherit both.
        if (Parent is null)
        {
            xamlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
            xamlWriter.WriteAttributeString("xml:space", "preserve");
        }
        xamlWriter.WriteXamlAttributes(GetXamlAttributes(lightMode));
        WriteXamlChildren(xamlWriter, Children, lightMode);

        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteBeginTagWithAttributes("span", GetHtmlAttributes());
        WriteHtmlChildren(htmlWriter, children: Children);
        htmlWriter.WriteEndTag("span");
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        WritePlainTextChildren(stringWriter, children: Children);
    }
}

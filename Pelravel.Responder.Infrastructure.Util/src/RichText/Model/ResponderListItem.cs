/*
 * A list item node. In XAML it writes a ListItem element whose children go out as blocks, so runs
 * of inline children are wrapped in generated paragraphs. In HTML it writes an li and unwraps
 * paragraph children so their content sits directly inside the li. In plain text it starts a new
 * line and then writes its children.
 */
using System.IO;
using System.Web.UI;
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderListItem : BaseInline
{
    public ResponderListItem() { }

    public ResponderListItem(HtmlNode htmlNode)
        : base(htmlNode) { }

    public ResponderListItem(XmlNode xmlNode)
        : base(xmlNode) { }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("ListItem");
        xamlWriter.WriteXamlAttributes(GetXamlAttributes(lightMode));
        WriteXamlChildren(xamlWriter, Children, lightMode);
        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        xamlWriter.WriteXamlChildrenAsBlocks(Children, lightMode);
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteFullBeginTag("li");

        foreach (var child in Children)
        {
            // A paragraph child contributes only its children here, so no p tag and none of the
            // paragraph's own attributes reach the HTML output.
            if (child is ResponderParagraph paragraph)
            {
                paragraph.Children.ForEach(child => child.WriteHtmlNode(htmlWriter));
            }
            else
            {
                child.WriteHtmlNode(htmlWriter);
            }
        }

        htmlWriter.WriteEndTag("li");
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        stringWriter.WriteLine();
        WritePlainTextChildren(stringWriter, Children);
    }
}

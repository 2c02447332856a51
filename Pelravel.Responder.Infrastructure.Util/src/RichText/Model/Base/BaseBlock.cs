/*
 * Base for block-level nodes. WriteAsXamlInline lets a block appear where only inlines are allowed
 * by writing a plain Span around its children, which drops the block's own element name and
 * attributes.
 */
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

public abstract class BaseBlock : BaseNode
{
    protected BaseBlock() { }

    protected BaseBlock(HtmlNode htmlNode)
        : base(htmlNode) { }

    protected BaseBlock(XmlNode xamlNode)
        : base(xamlNode) { }

    public void WriteAsXamlInline(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Span");
        xamlWriter.WriteXamlChildrenAsInlines(Children, lightMode);
        xamlWriter.WriteEndElement();
    }
}

/*
 * Base for inline nodes, adding nothing to BaseNode; the XAML writers treat every node that is not
 * a BaseBlock as inline.
 */
using System.Xml;
using HtmlAgilityPack;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

public abstract class BaseInline : BaseNode
{
    protected BaseInline() { }

    protected BaseInline(HtmlNode htmlNode)
        : base(htmlNode) { }

    protected BaseInline(XmlNode xamlNode)
        : base(xamlNode) { }
}

/*
 * Root of the tree; it carries no attributes of its own, because each constructor clears what the
 * base took from the source root. As XAML it becomes a Section with the presentation namespace and
 * preserved whitespace, and its children are written as blocks. HTML and plain text output are
 * just its children, with no wrapper.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderDocument : BaseNode
{
    public ResponderDocument()
    {
    }

    public ResponderDocument(XmlNode node) : base(node)
    {
        Attributes.Clear();
    }

    public ResponderDocument(HtmlNode node) : base(node)
    {
        Attributes.Clear();
    }
    
    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("Section");
        xamlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
        // xml:space="preserve" keeps spaces and line breaks inside runs from being collapsed when
        // the XAML is read.
        xamlWriter.WriteAttributeString("xml:space", "preserve");
        WriteXamlChildren(xamlWriter, Children, lightMode);
        xamlWriter.WriteEndElement();
    }

    protected override void WriteXamlChildren(XmlTextWriter xamlWriter, IEnumerable<BaseNode> children, bool lightMode)
    {
        xamlWriter.WriteXamlChildrenAsBlocks(Children, lightMode);
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        WriteHtmlChildren(htmlWriter, Children);
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        WritePlainTextChildren(stringWriter, Children);
    }
    
    /// <summary>
    /// A single shared instance, returned by ConvertToDocument for blank input; changing its
    /// children affects every holder.
    /// </summary>
    public static readonly ResponderDocument Empty = new ();
}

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

/// <summary>
/// One inline formatting level (strong, emphasis, underline, strikethrough), created for each level
/// of the chain in CreateNestedText. In XAML it writes no element of its own; its type is offered
/// as a property and value pair through AppendCustomXamlAttributes. HTML wraps the children in the
/// type's tag, and plain text drops the formatting.
/// </summary>
public class ResponderInlineTag : BaseInline
{
    public ResponderInlineTag()
    {
    }

    public ResponderInlineTag(ResponderTagType type) => Type = type;

    public ResponderInlineTag(HtmlNode node, ResponderTagType type) : base(node) => Type = type;

    [XmlAttribute]
    public ResponderTagType Type { get; set; }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        WriteXamlChildren(xamlWriter, Children, lightMode);
    }
    
    protected override void AppendCustomXamlAttributes(Dictionary<string, string> attributes, bool lightMode)
    {
        // The indexer overwrites any entry with the same property name already in the dictionary.
        attributes[Type.ToXamlProperty()] = Type.ToXamlValue();
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteBeginTagWithAttributes(Type.ToHtmlTag(), GetHtmlAttributes());
        WriteHtmlChildren(htmlWriter, Children);
        htmlWriter.WriteEndTag(Type.ToHtmlTag());
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        WritePlainTextChildren(stringWriter, Children);
    }
}

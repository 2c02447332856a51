/*
 * Ordered or unordered list whose kind is held in Type. It maps to MarkerStyle in XAML, where the
 * reader defaults to Unordered when the attribute is missing, and to a tag chosen from Type in
 * HTML. Plain text writes only the items, with no markers added at this level.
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

public class ResponderList : BaseBlock
{
    public ResponderList()
    {
    }
    
    public ResponderList(HtmlNode htmlNode, ResponderListType listType) : base(htmlNode)
    {
        Type = listType;
    }
    
    public ResponderList(XmlNode xmlNode, ResponderListType listType) : base(xmlNode)
    {
        Type = listType;
    }

    [XmlAttribute]
    public ResponderListType Type { get; set; }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("List");
        WriteXamlNodeValues(xamlWriter, lightMode);
        xamlWriter.WriteEndElement();
    }
    
    protected override void AppendCustomXamlAttributes(Dictionary<string, string> attributes, bool lightMode)
    {
        // The value written here is what ToResponderList converts back into Type on read.
        attributes["MarkerStyle"] = Type.ConvertResponderToXaml();
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        string tag = Type.ConvertResponderToHtmlTag();
        htmlWriter.WriteBeginTagWithAttributes(tag, GetHtmlAttributes());
        WriteHtmlChildren(htmlWriter, Children);
        htmlWriter.WriteEndTag(tag);
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        WritePlainTextChildren(stringWriter, Children);
    }
}

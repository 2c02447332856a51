/*
 * Forced line break, written as an empty LineBreak element in XAML, a line break in HTML and a
 * newline in plain text.
 */
using System.IO;
using System.Web.UI;
using System.Xml;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderLineBreak : BaseInline
{
    public ResponderLineBreak() { }
    public ResponderLineBreak(HtmlNode htmlNode) : base(htmlNode) { }
    public ResponderLineBreak(XmlNode xmlNode) : base(xmlNode) { }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        xamlWriter.WriteStartElement("LineBreak");
        xamlWriter.WriteEndElement();
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteLineBreak();
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        stringWriter.WriteLine();
    }
}

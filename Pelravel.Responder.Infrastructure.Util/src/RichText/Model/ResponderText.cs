/*
 * A leaf text run that holds the actual string. Written as XAML, it becomes a Run whose formatting
 * combines its own attributes with those of every enclosing ResponderInlineTag, so tag nodes act
 * only as styling wrappers around the text. HTML output is the encoded text alone, and plain text
 * output is the raw value.
 */
using System.IO;
using System.Net;
using System.Web.UI;
using System.Xml;
using System.Xml.Serialization;
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model;

public class ResponderText : BaseInline
{
    public ResponderText() { }

    public ResponderText(HtmlNode htmlNode)
        : base(htmlNode)
    {
        // InnerText can still contain HTML entities, so the value is decoded here, and
        // WriteHtmlNode encodes it again on output.
        Value = WebUtility.HtmlDecode(htmlNode.InnerText);
    }

    public ResponderText(XmlNode xmlNode)
        : base(xmlNode)
    {
        Value = xmlNode.InnerText;
    }

    [XmlText]
    public string? Value { get; set; }

    public override void WriteXamlNode(XmlTextWriter xamlWriter, bool lightMode)
    {
        // A null value writes no Run at all, even when the node has attributes or children.
        if (Value is null)
        {
            return;
        }

        xamlWriter.WriteStartElement("Run");
        xamlWriter.WriteXamlAttributes(GetXamlCustomAttributes(lightMode, out var writeTextDecorationCollection));

        // The collection is written only after all attributes, because an XML writer cannot add
        // attributes once child content has started.
        if (writeTextDecorationCollection)
        {
            WriteTextDecorationCollection(xamlWriter);
        }

        WriteXamlChildren(xamlWriter, Children, lightMode);

        xamlWriter.WriteString(Value);
        xamlWriter.WriteEndElement();
    }

    private void WriteTextDecorationCollection(XmlTextWriter xamlWriter)
    {
        xamlWriter.WriteStartElement("Run.TextDecorations");
        xamlWriter.WriteStartElement("TextDecorationCollection");
        xamlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");

        xamlWriter.WriteStartElement("TextDecoration");
        xamlWriter.WriteAttributeString("Location", "Strikethrough");
        xamlWriter.WriteEndElement();

        xamlWriter.WriteStartElement("TextDecoration");
        xamlWriter.WriteAttributeString("Location", "Underline");
        xamlWriter.WriteEndElement();

        xamlWriter.WriteEndElement();
        xamlWriter.WriteEndElement();
    }

    /// <summary>
    /// Starts from the run's own attributes and then overlays each enclosing tag from outermost to
    /// innermost, so inner tags beat outer ones and any tag beats the run itself. For example, with
    /// the Run inside tag A, A inside tag B, and B inside a paragraph, GetAppliedTags yields A then
    /// B, and the reverse visits B then A, so a Foreground set by both ends up as A's.
    /// TextDecorations values are collected instead of overwritten: one distinct value becomes a
    /// plain attribute, while two or more set the out flag and add no attribute.
    /// </summary>
    private Dictionary<string, string> GetXamlCustomAttributes(bool lightMode, out bool writeTextDecorationCollection)
    {
        writeTextDecorationCollection = false;

        var mergedAttributes = Attributes.ToXamlAttributes(lightMode);
        var mergedTextDecorations = new List<string>();

        // Merge attributes from our applied list of tags in reverse order
        // (tags later in the list (inner tags) should take priority over previous ones (outer tags)).
        foreach (var tag in GetAppliedTags().Reverse())
        {
            // Add tag attributes before checking tag type attribute, so attributes of tag type take priority.
            foreach (var xamlAttribute in tag.Attributes.ToXamlAttributes(lightMode))
            {
                mergedAttributes[xamlAttribute.Key] = xamlAttribute.Value;
            }

            var xamlProperty = tag.Type.ToXamlProperty();
            var xamlValue = tag.Type.ToXamlValue();
            if (xamlProperty == "TextDecorations")
            {
                // Avoid duplicates
                mergedTextDecorations.TryAdd(xamlValue);
            }
            else
            {
                mergedAttributes[xamlProperty] = xamlValue;
            }
        }

        if (mergedTextDecorations.Count == 1)
        {
            mergedAttributes["TextDecorations"] = mergedTextDecorations[0];
        }
        else if (mergedTextDecorations.Count > 1)
        {
            writeTextDecorationCollection = true;
        }

        return mergedAttributes;
    }

    /// <summary>
    /// Walks up the Parent links and yields the nearest tag first. It stops at the first ancestor
    /// that is not a ResponderInlineTag, so tags above a span or paragraph are never applied.
    /// </summary>
    private IEnumerable<ResponderInlineTag> GetAppliedTags()
    {
        var parent = Parent;
        while (parent is ResponderInlineTag tag)
        {
            yield return tag;
            parent = parent.Parent;
        }
    }

    public override void WriteHtmlNode(HtmlTextWriter htmlWriter)
    {
        htmlWriter.WriteEncodedText(Value ?? string.Empty);
    }

    public override void WritePlainTextNode(StringWriter stringWriter)
    {
        stringWriter.Write(Value);
    }
}

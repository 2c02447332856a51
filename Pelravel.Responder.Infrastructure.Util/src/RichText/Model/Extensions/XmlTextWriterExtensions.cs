/*
 * Writes model nodes into XAML, either as block content, where stray inlines must be wrapped in a
 * paragraph, or as inline content, where blocks must be flattened.
 */
using System.Xml;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

public static class XmlTextWriterExtensions
{
    public static void WriteXamlAttributes(this XmlTextWriter xamlWriter, Dictionary<string, string> attributes)
    {
        foreach (var attribute in attributes)
        {
            xamlWriter.WriteAttributeString(attribute.Key, attribute.Value);
        }
    }

    public static void WriteXamlChildrenAsBlocks(
        this XmlTextWriter xamlWriter,
        IEnumerable<BaseNode> children,
        bool lightMode)
    {
        // Tracks whether a generated Paragraph is open. Consecutive inline children share one
        // paragraph, and any block child closes it first. For example, the children Text, Span,
        // List, Text produce Paragraph(Text, Span), then List, then Paragraph(Text).
        var inParagraph = false;

        foreach (var child in children)
        {
            if (child is BaseBlock)
            {
                if (inParagraph)
                {
                    xamlWriter.WriteEndElement();
                    inParagraph = false;
                }
            }
            else if (!inParagraph)
            {
                xamlWriter.WriteStartElement("Paragraph");
                inParagraph = true;
            }

            child.WriteXamlNode(xamlWriter, lightMode);
        }

        // Closes a paragraph left open by trailing inline children, so the element stack stays
        // balanced.
        if (inParagraph)
        {
            xamlWriter.WriteEndElement();
        }
    }

    public static void WriteXamlChildrenAsInlines(
        this XmlTextWriter xamlWriter,
        IEnumerable<BaseNode> children,
        bool lightMode)
    {
        foreach (var child in children)
        {
            // A block cannot sit among inlines, so it is replaced by a Span that holds its
            // children.
            if (child is BaseBlock block)
            {
                block.WriteAsXamlInline(xamlWriter, lightMode);
            }
            else
            {
                child.WriteXamlNode(xamlWriter, lightMode);
            }
        }
    }
}

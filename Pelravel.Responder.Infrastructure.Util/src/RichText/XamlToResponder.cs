/*
 * Turns editor XAML into the Responder node tree by loading it with XmlDocument and mapping each
 * element to a node type by name and by attribute patterns. The two public entry points parse the
 * string, hand the root element to ResponderDocument or ResponderSpan, and wrap every failure in
 * RichTextConversionException. The node constructors call back into ToResponderNodes and
 * ToResponderNode to convert their children, so the whole tree is built through this one switch. A
 * formatted Run is expanded into a chain of inline tag nodes with its text at the innermost level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

namespace Pelravel.Responder.Infrastructure.Util.RichText;

public static class XamlToResponder
{
    /// <exception cref="RichTextConversionException"></exception>
    public static ResponderDocument ConvertToDocument(string xaml)
    {
        try
        {
            // Blank input is not parsed; it returns the one shared static Empty instance, not a
            // new document.
            if (string.IsNullOrWhiteSpace(xaml))
            {
                return ResponderDocument.Empty;
            }

            XmlDocument document = new ();
            // Malformed XML throws here, and the catch below wraps it as
            // RichTextConversionException.
            document.LoadXml(xaml);
            // The root is taken from FirstChild, so the markup is expected to start with its root
            // element.
            return new ResponderDocument(document.FirstChild!);
        }
        catch (Exception ex)
        {
            throw new RichTextConversionException($"Failed to convert XAML to {nameof(ResponderDocument)}", ex);
        }
    }
    
    /// <exception cref="RichTextConversionException"></exception>
    public static BaseNode? ConvertToBaseNode(string xaml)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(xaml))
            {
                return null;
            }

            XmlDocument document = new ();
            document.LoadXml(xaml);
            // A top-level Span becomes a ResponderSpan and anything else becomes a
            // ResponderDocument; null is returned only for blank input.
            return document.FirstChild?.Name switch
            {
                "Span" => new ResponderSpan(document.FirstChild),
                _ => new ResponderDocument(document.FirstChild!),
            };
        }
        catch (Exception ex)
        {
            throw new RichTextConversionException($"Failed to convert XAML to {nameof(ResponderDocument)}", ex);
        }
    }
    
    public static IEnumerable<BaseNode> ToResponderNodes(this XmlNodeList nodes)
    {
        // Elements with no mapping yield null and are dropped, so unknown markup is skipped
        // silently; the null-forgiving operator only tells the compiler that the filter removed
        // nulls.
        return nodes.OfType<XmlNode>()
            .Select(x => x.ToResponderNode())
            .Where(x => x != null)!;
    }

    public static BaseNode? ToResponderNode(this XmlNode node)
    {
        // Case order matters: a Paragraph is tested as a blockquote, then as a heading, and only
        // then becomes a plain paragraph. A Run whose only attribute is xml:lang and that has no
        // Run.TextDecorations child stays a flat ResponderText. Unmatched names, including text
        // nodes, give null.
        return node.Name switch
        {
            "Paragraph" when node.IsBlockQuote() => new ResponderBlockquote(node),
            "Paragraph" when node.IsHeading() => new ResponderHeading(node, node.GetHeadingStyleOrDefault()),
            "Paragraph" => new ResponderParagraph(node),
            "LineBreak" => new ResponderLineBreak(node),
            "Span" => new ResponderSpan(node),
            "List" => node.ToResponderList(),
            "ListItem" => new ResponderListItem(node),
            "Hyperlink" => new ResponderHyperlink(node),
            "Run" when node.HasValidTextAttributes() || node.HasChildTextDecorations() => node.CreateNestedText(),
            "Run" => new ResponderText(node),
            _ => null,
        };
    }

    /// <summary>
    /// Builds a chain with one tag per formatting attribute, each tag nested in the one before. For
    /// example, Run FontWeight="Bold" FontStyle="Italic" gives Strong, containing Emphasis,
    /// containing the text. outerNode is the first tag and is returned; innerNode is the deepest
    /// tag.
    /// </summary>
    private static BaseNode CreateNestedText(this XmlNode node)
    {
        BaseNode? outerNode = null;
        BaseNode? innerNode = null;

        foreach (XmlAttribute attribute in node.GetChildTagAttributes())
        {
            ResponderInlineTag? tag = CreateInlineTag(attribute);
            // Values that map to no tag, such as FontWeight="Normal", add no level.
            if (tag == null) continue;
            innerNode?.Children.Add(tag);
            outerNode ??= tag;
            innerNode = tag;
        }
        // With no recognised tag, a bare ResponderSpan holds the remaining attributes and the
        // text.
        innerNode ??= new ResponderSpan();
        // The non-formatting attributes, such as Foreground, move to the innermost node, and the
        // text's own copy is cleared below so they are not written twice.
        innerNode.Attributes = ResponderAttributeCollection.FromXamlAttributes(node.GetChildAttributes());
        outerNode ??= innerNode;
        ResponderText responderText = new (node);
        responderText.Attributes.Clear();
        innerNode.Children.Add(responderText);
        
        return outerNode;
    }

    private static IEnumerable<XmlAttribute> GetChildAttributes(this XmlNode node)
    {
        return node.Attributes is null
            ? Enumerable.Empty<XmlAttribute>()
            : node.Attributes.OfType<XmlAttribute>().Where(x => !IsHtmlTagAttribute(x.Name));
    }

    /// <summary>
    /// Lazily yields the Run's own formatting attributes first, then every Location attribute of
    /// TextDecoration elements at any depth below it. This order sets the nesting order in
    /// CreateNestedText.
    /// </summary>
    private static IEnumerable<XmlAttribute> GetChildTagAttributes(this XmlNode node)
    {
        if (node.Attributes is not null)
        {
            foreach (XmlAttribute attribute in node.Attributes.OfType<XmlAttribute>().Where(x => IsHtmlTagAttribute(x.Name)))
            {
                yield return attribute;
            }
        }
        
        foreach (XmlNode child in node.FindChildNodesByName("TextDecoration"))
        {
            if (child.Attributes is not null)
            {
                foreach (XmlAttribute attribute in child.Attributes.OfType<XmlAttribute>().Where(x => x.LocalName == "Location"))
                {
                    yield return attribute;
                }
            }
        }
    }
    
    private static ResponderInlineTag? CreateInlineTag(XmlAttribute attribute)
    {
        // Values must match exactly. The name TextDecoration counts as a tag attribute in
        // IsHtmlTagAttribute but has no case here, so it yields null.
        return attribute.Name switch
        {
            "FontWeight" when attribute.Value == "Bold" 
                => new ResponderInlineTag(ResponderTagType.Strong),
            "FontStyle" when attribute.Value == "Italic" 
                => new ResponderInlineTag(ResponderTagType.Emphasis),
            "TextDecorations" when attribute.Value == "Underline" 
                => new ResponderInlineTag(ResponderTagType.Underline),
            "TextDecorations" when attribute.Value == "Strikethrough" 
                => new ResponderInlineTag(ResponderTagType.Strikethrough),
            "Location" when attribute.Value == "Underline" 
                => new ResponderInlineTag(ResponderTagType.Underline),
            "Location" when attribute.Value == "Strikethrough" 
                => new ResponderInlineTag(ResponderTagType.Strikethrough),
            _ => null,
        };
    }

    private static bool IsHtmlTagAttribute(string xamlAttributeName) =>
        xamlAttributeName is "FontWeight" or "FontStyle" or "TextDecorations" or "TextDecoration";

    private static bool HasValidTextAttributes(this XmlNode node)
    {
        // Any attribute other than xml:lang counts, so a Run with only Foreground is still
        // expanded, into a ResponderSpan.
        return node.Attributes is {Count: > 0} && node.Attributes.OfType<XmlAttribute>().Any(IsValidTextAttribute);
    }

    private static bool IsValidTextAttribute(XmlAttribute attribute)
    {
        return attribute.Name != "xml:lang";
    }

    private static bool HasChildTextDecorations(this XmlNode node)
    {
        // Only direct children are checked here, while GetChildTagAttributes searches for
        // TextDecoration at any depth.
        return node.HasChildNodes && node.ChildNodes.OfType<XmlNode>().Any(x => x.LocalName == "Run.TextDecorations");
    }
    
    private static bool IsBlockQuote(this XmlNode node)
    {
        // All four strings must equal the values ResponderBlockquote writes, so quotes round-trip.
        // A missing attribute gives null, which never equals a string.
        return object.Equals(node.GetAttributeValue("BorderThickness"), "2,0,0,0") &&
               object.Equals(node.GetAttributeValue("BorderBrush"), "#FFCCCCCC") &&
               object.Equals(node.GetAttributeValue("Margin"), "16,16,16,16") &&
               object.Equals(node.GetAttributeValue("Padding"), "16,0,0,0");
    }

    private static bool IsHeading(this XmlNode node)
    {
        string? borderBrush = node.GetAttributeValue("BorderBrush");
        // Both checks are needed: the border brush must pass IsHeaderBorderBrush, and FontSize
        // must convert to a style.
        return borderBrush.IsHeaderBorderBrush() && node.GetHeadingStyle().HasValue;
    }

    private static ResponderHeadingStyle GetHeadingStyleOrDefault(this XmlNode node)
    {
        // The default fallback is reached only when FontSize is missing or does not convert;
        // ToResponderNode calls this only after IsHeading has passed.
        return node.GetAttributeValue("FontSize", ResponderHeadingStyleExtensions.ConvertXamlToResponder) ?? default;
    }
    
    private static ResponderHeadingStyle? GetHeadingStyle(this XmlNode node)
    {
        return node.GetAttributeValue("FontSize", ResponderHeadingStyleExtensions.ConvertXamlToResponder);
    }
    
    private static BaseNode ToResponderList(this XmlNode node)
    {
        // A List with no MarkerStyle attribute becomes Unordered.
        ResponderListType listType = node.GetAttributeValue(
            "MarkerStyle",
            ResponderListTypeExtensions.ConvertXamlToResponder,
            ResponderListType.Unordered
        );
        return new ResponderList(
            node,
            listType
        );
    }
    
    /// <summary>
    /// Depth-first, pre-order. A match's own descendants are still searched, so nested matches are
    /// yielded too.
    /// </summary>
    private static IEnumerable<XmlNode> FindChildNodesByName(this XmlNode node, string name)
    {
        foreach (XmlNode childNode in node.ChildNodes.OfType<XmlNode>())
        {
            if (childNode.LocalName == name)
            {
                yield return childNode;
            }

            foreach (XmlNode matchingChild in childNode.FindChildNodesByName(name))
            {
                yield return matchingChild;
            }
        }
    }

    public static T? GetAttributeValue<T>(this XmlNode node, string attributeName, Func<string, T?> converter, T? def = default)
    {
        string? attribute = node.Attributes?[attributeName]?.Value;
        // The converter runs only when the attribute is present; otherwise def is returned without
        // conversion.
        return attribute is not null ? converter(attribute) : def;
    }

    public static string? GetAttributeValue(this XmlNode node, string attributeName) => node.Attributes?[attributeName]?.Value;
}

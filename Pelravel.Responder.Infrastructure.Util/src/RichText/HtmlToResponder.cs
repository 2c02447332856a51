/*
 * Turns stored HTML into the Responder node tree with HtmlAgilityPack, mapping each element to a
 * node type by its tag name. The node constructors call back into ToResponderNodes for their
 * children, so the whole tree is built through this one switch. Elements with no mapping are
 * skipped with their content, and every failure is wrapped in RichTextConversionException.
 */
using HtmlAgilityPack;
using Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

namespace Pelravel.Responder.Infrastructure.Util.RichText;

public static class HtmlToResponder
{
    /// <exception cref="RichTextConversionException"></exception>
    public static ResponderDocument Convert(string? html)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return ResponderDocument.Empty;
            }

            HtmlDocument document = new();
            document.LoadHtml(html);
            return new ResponderDocument(document.DocumentNode);
        }
        catch (Exception ex)
        {
            throw new RichTextConversionException($"Failed to convert HTML to {nameof(ResponderDocument)}", ex);
        }
    }

    public static IEnumerable<BaseNode> ToResponderNodes(HtmlNodeCollection nodes)
    {
        return nodes
            .Select(x => x.ToResponderNode())
            .Where(x => x != null)!;
    }

    public static BaseNode? ToResponderNode(this HtmlNode node)
    {
        return node.Name switch
        {
            "#text" => new ResponderText(node),
            "p" or "div" => new ResponderParagraph(node),
            "span" => new ResponderSpan(node),
            "b" => new ResponderInlineTag(node, ResponderTagType.Bold),
            "strong" => new ResponderInlineTag(node, ResponderTagType.Strong),
            "i" => new ResponderInlineTag(node, ResponderTagType.Italic),
            "em" => new ResponderInlineTag(node, ResponderTagType.Emphasis),
            "u" => new ResponderInlineTag(node, ResponderTagType.Underline),
            "s" => new ResponderInlineTag(node, ResponderTagType.Strikethrough),
            "h1" => new ResponderHeading(node, ResponderHeadingStyle.H1),
            "h2" => new ResponderHeading(node, ResponderHeadingStyle.H2),
            "h3" => new ResponderHeading(node, ResponderHeadingStyle.H3),
            "h4" => new ResponderHeading(node, ResponderHeadingStyle.H4),
            "h5" => new ResponderHeading(node, ResponderHeadingStyle.H5),
            "h6" => new ResponderHeading(node, ResponderHeadingStyle.H6),
            "ul" => new ResponderList(node, ResponderListType.Unordered),
            "ol" => new ResponderList(node, ResponderListType.Ordered),
            "li" => new ResponderListItem(node),
            "blockquote" => new ResponderBlockquote(node),
            "br" => new ResponderLineBreak(node),
            "a" => new ResponderHyperlink(node),
            _ => null,
        };
    }
}

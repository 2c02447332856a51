/*
 * Checks conversions between HTML, the rich-text document model, editor XAML and plain text. The
 * shared HTML sample combines a heading, an inline style with a theme colour variable, an escaped
 * ampersand, a link with query parameters, a list with a line break and a blockquote. It must come
 * back character for character through each round trip.
 */
using Pelravel.Responder.Infrastructure.Util.RichText;
using Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
using Xunit;

namespace Pelravel.Responder.Tests.Util;

public class RichTextConversionTests
{
    private const string Html =
        "<h2>Report</h2>" +
        "<p style=\"color: var(--pelravel-accent-error);font-size: 20px\">Suspect <strong>fled</strong> &amp; <a href=\"https://example.test/?a=1&amp;b=2\">map</a></p>" +
        "<ol><li>one<br>two</li></ol>" +
        "<blockquote>quoted</blockquote>";

    [Fact]
    public void Html_RoundTripsThroughTheModel()
    {
        var document = HtmlToResponder.Convert(Html);

        // Exact string equality means attribute order, escaping and style formatting are all kept,
        // not only the content.
        Assert.Equal(Html, ResponderToHtml.Convert(document));
    }

    [Fact]
    public void Html_RoundTripsThroughEditorXaml()
    {
        // A stored field is loaded into the editor as XAML and saved back as HTML.
        var xaml = ResponderToXaml.ConvertDocument(HtmlToResponder.Convert(Html), true);

        var html = ResponderToHtml.Convert(XamlToResponder.ConvertToDocument(xaml));

        Assert.Equal(Html, html);
    }

    [Fact]
    public void XamlRunFormatting_BecomesNestedHtmlTags()
    {
        const string xaml =
            "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<Paragraph><Run FontWeight=\"Bold\" FontStyle=\"Italic\" Foreground=\"#FF099A49\">go</Run></Paragraph></Section>";

        var html = ResponderToHtml.Convert(XamlToResponder.ConvertToDocument(xaml));

        // Bold wraps italic, and the run's colour lands on the innermost tag as a theme variable
        // rather than as the literal colour value.
        Assert.Equal("<p><strong><em style=\"color: var(--pelravel-accent-success)\">go</em></strong></p>", html);
    }

    [Fact]
    public void XamlLinkTargetWithAQuote_StaysInsideTheHref()
    {
        const string xaml =
            "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<Paragraph><Hyperlink NavigateUri=\"https://example.test/?q=&quot;red car&quot;\"><Run>car</Run></Hyperlink></Paragraph></Section>";

        var html = ResponderToHtml.Convert(XamlToResponder.ConvertToDocument(xaml));

        // The quotes in the link target stay escaped as &quot;, so the href attribute is not ended
        // early.
        Assert.Equal("<p><a href=\"https://example.test/?q=&quot;red car&quot;\">car</a></p>", html);
    }

    [Fact]
    public void PlainText_PutsBlocksOnLinesAndLinkTargetsBeforeTheirText()
    {
        var text = ResponderToPlainText.Convert(HtmlToResponder.Convert("<h1>Title</h1><p>See <a href=\"u\">this</a></p>"));

        // Each block is put on its own line, and a link is written as its target followed by its
        // text.
        Assert.Equal($"Title{Environment.NewLine}See u this", text);
    }

    [Fact]
    public void NamedColors_AreEqualOnlyWithTheSameName()
    {
        Assert.Equal(ResponderColor.FromXaml("Red"), ResponderColor.FromXaml("Red"));
        Assert.NotEqual(ResponderColor.FromXaml("Red"), ResponderColor.FromXaml("Blue"));
        // A named colour does not equal an ARGB colour, even transparent black.
        Assert.NotEqual(ResponderColor.FromXaml("Red"), ResponderColor.FromArgb(0, 0, 0, 0));
    }

    [Fact]
    public void MalformedXaml_ThrowsConversionException()
    {
        Assert.Throws<RichTextConversionException>(() => XamlToResponder.ConvertToDocument("<Section><Paragraph>"));
    }
}

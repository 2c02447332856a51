/*
 * Shows a comment as read-only rich text whose links open in the system browser. Setting Comment
 * rebuilds the document: old hyperlink handlers are detached, the blocks are cleared, and
 * RichTextFormatter's inlines go into one paragraph, with each Hyperlink wired to
 * OnRequestNavigate.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Pelravel.Responder.Infrastructure.Util.Browser;
using Pelravel.Responder.Infrastructure.Views.Controls.RichText;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class CommentDisplayBox : RichTextBox
{
    public static readonly DependencyProperty CommentProperty =
        DependencyProperty.Register(nameof(Comment),
                                    typeof(string),
                                    typeof(CommentDisplayBox),
                                    new(OnCommentChanged));

    public string Comment
    {
        get => (string)GetValue(CommentProperty);
        set => SetValue(CommentProperty, value);
    }

    public CommentDisplayBox()
    {
        IsReadOnly = true;
        // IsDocumentEnabled lets embedded hyperlinks react to clicks even though the box is
        // read-only.
        IsDocumentEnabled = true;
    }

    /// <summary>
    /// Comment property changed.
    /// </summary>
    /// <param name="d">d</param>
    /// <param name="e">e</param>
    private static void OnCommentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is CommentDisplayBox box)
            box.UpdateFromComment();
    }

    /// <summary>
    /// Use RichTextFormatter to get Inlines for the comment.
    /// Structure document as simple paragraph.
    /// </summary>
    private void UpdateFromComment()
    {
        // Handlers must be detached before Clear, because afterwards the old hyperlinks can no
        // longer be reached through Document.Blocks.
        UnhookRequestNavigate();
        Document.Blocks.Clear();
        // A null or empty comment leaves the document with no blocks.
        if (!string.IsNullOrEmpty(Comment))
        {
            var inlines = RichTextFormatter.FormatTextWithHyperlinks(Comment);
            var paragraph = new Paragraph();
            foreach (var inline in inlines)
            {
                if (inline is Hyperlink link)
                    link.RequestNavigate += OnRequestNavigate;
                paragraph.Inlines.Add(inline);
            }
            Document.Blocks.Add(paragraph);
        }
    }

    /// <summary>
    /// Remove any existing handlers.
    /// </summary>
    private void UnhookRequestNavigate()
    {
        // Only hyperlinks directly inside top-level paragraphs are found, which matches the
        // single-paragraph shape built in UpdateFromComment.
        foreach (var paragraph in Document.Blocks.OfType<Paragraph>())
            foreach (var link in paragraph.Inlines.OfType<Hyperlink>())
                link.RequestNavigate -= OnRequestNavigate;
    }

    /// <summary>
    /// A link was selected.  Try to hand it off to a browser.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        try
        {
            NativeBrowser.OpenBrowser(e.Uri.AbsoluteUri);
            // Handled is set only when the browser call returns; on an exception the error is
            // written to the console and the event stays unhandled.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}

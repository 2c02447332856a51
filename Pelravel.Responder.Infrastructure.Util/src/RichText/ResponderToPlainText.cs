/*
 * Writes a Responder document as plain text through the nodes' own plain-text writers. Blocks
 * start with a line break, so the break before the first one is trimmed with the outer whitespace.
 */
using System.IO;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;

namespace Pelravel.Responder.Infrastructure.Util.RichText;

public static class ResponderToPlainText
{
    public static string Convert(ResponderDocument document)
    {
        using var stringWriter = new StringWriter();
        document.WritePlainTextNode(stringWriter);
        return stringWriter.ToString().Trim();
    }
}

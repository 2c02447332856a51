/*
 * Writes a Responder document as HTML through the nodes' own HTML writers.
 */
using System.IO;
using System.Web.UI;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;

namespace Pelravel.Responder.Infrastructure.Util.RichText;

public static class ResponderToHtml
{
    public static string Convert(ResponderDocument document)
    {
        using var stringWriter = new StringWriter();
        using var htmlWriter = new HtmlTextWriter(stringWriter);
        document.WriteHtmlNode(htmlWriter);
        return stringWriter.ToString();
    }
}

/*
 * Writes a Responder document, or any node, as editor XAML through the nodes' own XAML writers.
 * lightMode picks the light or dark colour scheme for colour tokens.
 */
using System.IO;
using System.Xml;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;
using Pelravel.Responder.Infrastructure.Util.RichText.Model.Base;

namespace Pelravel.Responder.Infrastructure.Util.RichText;

public static class ResponderToXaml
{
    public static string ConvertDocument(ResponderDocument document, bool lightMode) => ConvertNode(document, lightMode);

    /// <summary>
    /// A null node, which XamlToResponder.ConvertToBaseNode gives for blank XAML, writes an empty
    /// string.
    /// </summary>
    public static string ConvertNode(BaseNode? node, bool lightMode)
    {
        if (node is null)
        {
            return string.Empty;
        }

        using var stringWriter = new StringWriter();
        using var xamlWriter = new XmlTextWriter(stringWriter);
        node.WriteXamlNode(xamlWriter, lightMode);
        xamlWriter.Flush();
        return stringWriter.ToString();
    }
}

/*
 * Writes the single space used to separate plain-text pieces.
 */
using System.IO;

namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Extensions;

public static class StringWriterExtensions
{
    public static void WritePlainTextSeparator(this StringWriter stringWriter)
    {
        stringWriter.Write(' ');
    }
}

/*
 * Raised when rich text cannot be converted between XAML, HTML and the Responder model.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Exceptions;

public class RichTextConversionException : Exception
{
    public RichTextConversionException(string message)
        : base(message)
    {
    }

    public RichTextConversionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}

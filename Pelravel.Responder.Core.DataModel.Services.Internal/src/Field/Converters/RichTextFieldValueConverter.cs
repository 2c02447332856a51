/*
 * Converts rich-text values between the in-memory document model and XAML, HTML and plain text,
 * with each method acting as a thin guard around a static converter. Every method maps empty input
 * straight to an empty output. Any exception from a converter becomes a logged error plus an empty
 * result, so the caller always gets a usable value instead of an exception. No state is kept
 * besides the logger.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Converters;
using Pelravel.Responder.Infrastructure.Util.RichText;
using Pelravel.Responder.Infrastructure.Util.RichText.Model;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Converters;

public class RichTextFieldValueConverter : IRichTextFieldValueConverter
{
    private readonly ILogger<RichTextFieldValueConverter> _logger;

    public RichTextFieldValueConverter(ILogger<RichTextFieldValueConverter> logger)
    {
        _logger = logger;
    }

    public ResponderDocument ConvertXamlToResponderDocument(string xaml)
    {
        try
        {
            // Null and empty text both give ResponderDocument.Empty without calling the parser, so
            // blank stored values cannot raise parse errors.
            return string.IsNullOrEmpty(xaml) ? ResponderDocument.Empty : XamlToResponder.ConvertToDocument(xaml);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error converting XAML to ResponderDocument");
            return ResponderDocument.Empty;
        }
    }

    public ResponderDocument ConvertHtmlToResponderDocument(string html)
    {
        try
        {
            return string.IsNullOrEmpty(html) ? ResponderDocument.Empty : HtmlToResponder.Convert(html);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error converting HTML to ResponderDocument");
            return ResponderDocument.Empty;
        }
    }

    public string ConvertResponderDocumentToHtml(ResponderDocument responderDocument)
    {
        try
        {
            // The Empty document maps back to an empty string, mirroring the inbound rule so empty
            // text round-trips as empty text.
            return responderDocument == ResponderDocument.Empty ? string.Empty : ResponderToHtml.Convert(responderDocument);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error converting ResponderDocument to HTML");
            return string.Empty;
        }
    }

    public string ConvertResponderDocumentToXaml(ResponderDocument responderDocument)
    {
        try
        {
            return responderDocument == ResponderDocument.Empty ? string.Empty : ResponderToXaml.ConvertDocument(responderDocument, true);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error converting ResponderDocument to XAML");
            return string.Empty;
        }
    }

    public string ConvertDocumentToPlainText(ResponderDocument responderDocument)
    {
        try
        {
            return ResponderDocument.Empty == responderDocument ? string.Empty : ResponderToPlainText.Convert(responderDocument);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error converting ResponderDocument to plain text");
            return string.Empty;
        }
    }
}

/*
 * Converts rich text between XAML, HTML and the ResponderDocument model. The document acts as the
 * hub: each markup format converts to and from a ResponderDocument rather than straight into the
 * other format. Converting XAML to HTML therefore takes two calls, ConvertXamlToResponderDocument
 * and then ConvertResponderDocumentToHtml. Plain text is an output only, because no method builds
 * a document from plain text.
 */
using Pelravel.Responder.Infrastructure.Util.RichText.Model;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Converters
{
    /// <summary>
    /// Fields obtain this converter through IFieldContext.RichTextFieldValueConverter, so every
    /// field created with the same context shares one converter.
    /// </summary>
    public interface IRichTextFieldValueConverter
    {
        /// <summary>
        /// Converts a XAML string into a responder document.
        /// </summary>
        /// <param name="xaml">XAML string.</param>
        /// <returns><see cref="ResponderDocument"/></returns>
        ResponderDocument ConvertXamlToResponderDocument(string xaml);

        /// <summary>
        /// Converts a HTML string into a responder document.
        /// </summary>
        /// <param name="html">HTML string.</param>
        /// <returns><see cref="ResponderDocument"/></returns>
        ResponderDocument ConvertHtmlToResponderDocument(string html);
        
        /// <summary>
        /// Converts a responder document in to an HTML string.
        /// </summary>
        /// <param name="responderDocument">The responder document.</param>
        /// <returns>HTML representation of the responder document.</returns>
        string ConvertResponderDocumentToHtml(ResponderDocument responderDocument);
        
        /// <summary>
        /// Converts a responder document in to an XAML string.
        /// </summary>
        /// <param name="responderDocument">The responder document.</param>
        /// <returns>XAML representation of the responder document.</returns>
        string ConvertResponderDocumentToXaml(ResponderDocument responderDocument);

        /// <summary>
        /// Converts a responder document in to an plain text string.
        /// </summary>
        string ConvertDocumentToPlainText(ResponderDocument responderDocument);
    }
}

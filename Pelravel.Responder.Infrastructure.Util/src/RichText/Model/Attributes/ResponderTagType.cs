/*
 * Lists the inline formatting tags that the rich-text model recognizes.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
public enum ResponderTagType
{
    Bold,
    Strong,
    Italic,
    Underline,
    Strikethrough,
    Emphasis
}

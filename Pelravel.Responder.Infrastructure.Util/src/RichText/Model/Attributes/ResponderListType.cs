/*
 * Distinguishes unordered from ordered lists in the rich-text model.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
public enum ResponderListType
{
    Unordered,
    Ordered
}

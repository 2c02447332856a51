/*
 * Lists a Default font size followed by seven further size values.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
public enum ResponderFontSize
{
    Default,
    F1,
    F2,
    F3,
    F4,
    F5,
    F6,
    F7
}

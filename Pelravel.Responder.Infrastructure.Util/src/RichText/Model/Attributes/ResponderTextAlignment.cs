/*
 * Lists the text alignments; Default is the zero value, so an unset field reads as Default.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
public enum ResponderTextAlignment
{
    Default,
    Left,
    Right,
    Center,
    Justify
}

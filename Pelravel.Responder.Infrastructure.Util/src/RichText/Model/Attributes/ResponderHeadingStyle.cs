/*
 * Lists the six heading styles that the rich-text model can assign.
 */
namespace Pelravel.Responder.Infrastructure.Util.RichText.Model.Attributes;
public enum ResponderHeadingStyle { H1, H2, H3, H4, H5, H6 }

/*
 * Two encoding choices, Jpg and Png, numbered 0 and 1 by default.
 */
namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    public enum EncodeType
    {
        Jpg,
        Png
    }
}

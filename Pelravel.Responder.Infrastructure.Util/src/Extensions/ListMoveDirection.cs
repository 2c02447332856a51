/*
 * Direction for moving within a list, valued as a signed step of one.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions
{
    public enum ListMoveDirection
    {
        Backward = -1,

        Forward = 1
    }
}

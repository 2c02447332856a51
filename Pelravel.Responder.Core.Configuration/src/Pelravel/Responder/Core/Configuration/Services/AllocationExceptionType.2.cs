/*
 * Lists the kinds of allocation failure. Unknown has value zero, so it is the enum's default.
 */
namespace Pelravel.Responder.Core.Configuration.Services
{
    public enum AllocationExceptionType
    {
        Unknown,
        PoolNotSpecified,
        PoolMissing,
        PoolEmpty,
        Permission
    }
}

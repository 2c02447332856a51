/*
 * Lists the reasons a serial number allocation can fail.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

/// <summary>
/// The reason that allocating a serial number failed.
/// Used to control debug logging before passing the exception up to be handled by UI code.
/// </summary>
public enum AllocationExceptionType
{
    /// <summary>
    /// Unknown is the first member, so it is the enum's default value.
    /// </summary>
    Unknown,
    PoolNotSpecified,
    PoolMissing,
    PoolEmpty,
    Permission,
}

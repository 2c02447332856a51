/*
 * Exception type for permission check failures, carrying only a message.
 */
namespace Pelravel.Responder.Core.Login.Permissions;

public class PermissionCheckException : Exception
{
    public PermissionCheckException(string message) : base(message)
    {
    }
}

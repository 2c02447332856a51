/*
 * Exception for a failed permission check, carrying only a message.
 */
using System;

namespace Pelravel.Responder.Core.Login.Permissions
{
    public class PermissionCheckException(string message) : Exception(message)
    {

    }
}

/*
 * Names the kinds of login flow an operation belongs to, from logging in and unlocking to agency
 * changes.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication;

namespace Pelravel.Responder.Core.Login.Internal.Logging
{
    public enum LoginOperation
    {
        LogIn,
        Unlock,
        LogOut,
        ReAuthenticate,
        Provisioning,
        ChangingAgency,
        RetryLogInChangingAgency
    }
}

/*
 * Pairs a user with the time of its last online authentication.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Identity.User;

public interface IIdentitySource
{
    IUser User { get; }
    DateTimeOffset LastOnlineAuthTime { get; }
}

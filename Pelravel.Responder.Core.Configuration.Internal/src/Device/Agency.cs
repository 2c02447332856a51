/*
 * An agency the user may choose after the device set-up was refused, as the refusal lists it.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public class Agency : IAgency
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public bool IsAccountActive { get; init; }
}

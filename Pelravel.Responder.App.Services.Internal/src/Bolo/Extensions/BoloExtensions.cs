/*
 * Converts the streaming gateway's alert priority and status enums into the app's BoloPriority and
 * BoloStatus values, so app models never hold gateway types.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Extensions;

public static class BoloExtensions
{
    public static BoloPriority ToBoloPriority(this BoloDataPriority boloDataPriority)
    {
        // Each known priority maps to the app value of the same name. Any other value, such as an
        // integer cast into the enum, throws ArgumentOutOfRangeException carrying that value.
        return boloDataPriority switch
        {
            BoloDataPriority.Low => BoloPriority.Low,
            BoloDataPriority.Medium => BoloPriority.Medium,
            BoloDataPriority.High => BoloPriority.High,
            BoloDataPriority.Administrative => BoloPriority.Administrative,
            _ => throw new ArgumentOutOfRangeException(nameof(boloDataPriority), boloDataPriority, null),
        };
    }

    public static BoloStatus ToBoloStatus(this BoloDataStatus boloDataStatus)
    {
        // Status works the same way: the four known values map by name, and anything else throws.
        return boloDataStatus switch
        {
            BoloDataStatus.Active => BoloStatus.Active,
            BoloDataStatus.Closed => BoloStatus.Closed,
            BoloDataStatus.Canceled => BoloStatus.Canceled,
            BoloDataStatus.Scheduled => BoloStatus.Scheduled,
            _ => throw new ArgumentOutOfRangeException(nameof(boloDataStatus), boloDataStatus, null),
        };
    }
}

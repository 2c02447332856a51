/*
 * Turns a location-policy change into a LocationTriggers payload and passes it to the injected
 * policy handler. The base class is given the Location resource type and LocationPolicy item type.
 * This class supplies ExtractPayload, which reads four integer settings from the change's
 * additional data, and UpdateModelAsync, which forwards that payload unchanged.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Internal.Policy;
using Pelravel.Responder.Infrastructure.Logging.Scope;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.LocationServices.Internal.Distribution;

public class LocationPolicyDistributionChangeProcessor
    : BasePayloadFromChangeDistributionChangeProcessor<LocationTriggers>
{
    private readonly ILocationPolicyHandler _locationPolicyHandler;

    public LocationPolicyDistributionChangeProcessor(
        ILogger<LocationPolicyDistributionChangeProcessor> logger,
        ILocationPolicyHandler locationPolicyHandler)
        : base(logger, ResourceType.Location, ItemType.LocationPolicy)
    {
        _locationPolicyHandler = locationPolicyHandler;
    }

    protected override LocationTriggers ExtractPayload(ChangeDetails details)
    {
        var data = details.AdditionalData;

        // Each field is filled on its own, so a change carrying only "distance" gives a payload
        // whose other three values are null.
        return new LocationTriggers
        {
            Cadence = GetPolicyValue(data, "cadence"),
            Distance = GetPolicyValue(data, "distance"),
            EmergencyCadence = GetPolicyValue(data, "emergencyCadence"),
            MinimumInterval = GetPolicyValue(data, "minimumInterval")
        };
    }

    /// <summary>
    /// A missing key yields null rather than zero, so that setting stays unset. A present value
    /// goes through Convert.ToInt32, so a boxed long 30 or the string "30" both become 30, while a
    /// non-numeric string throws.
    /// </summary>
    private static int? GetPolicyValue(IDictionary<string, object> data, string key) =>
        data.TryGetValue(key, out var value) ? System.Convert.ToInt32(value) : null;

    protected override Task UpdateModelAsync(LocationTriggers policy, CancellationToken cancellationToken)
        => _locationPolicyHandler.UpdateLocationPolicyAsync(policy, cancellationToken);
}

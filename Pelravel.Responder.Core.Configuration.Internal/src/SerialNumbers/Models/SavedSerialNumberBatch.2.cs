/*
 * One saved pool of serial numbers, serialised with Newtonsoft.Json, where every stored property
 * must be present. It turns itself into a request batch for the gateway. It also merges a response
 * batch back in, taking pool type and minimum size from the server and applying its removal and
 * addition lists to the saved numbers.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;

public class SavedSerialNumberBatch
{
    [JsonProperty("poolType", Required = Required.Always)]
    public string? PoolType { get; set; }

    [JsonProperty("minimumBatchSize", Required = Required.Always)]
    public int MinimumBatchSize { get; set; }

    [JsonProperty("serialNumbers", Required = Required.Always)]
    public IList<string> SerialNumbers { get; set; } = new List<string>();

    /// <summary>
    /// Derived, so not stored; for example, 3 numbers left with a minimum of 5 gives true, which
    /// the service turns into an update request.
    /// </summary>
    [JsonIgnore]
    public bool IsBelowMinimumThreshold { get { return SerialNumbers.Count < MinimumBatchSize; } }

    public SerialNumbersRequestBatch ToRequestBatch()
    {
        // ToList builds a new list, so the request does not share the saved list.
        return new SerialNumbersRequestBatch
        {
            PoolType = PoolType!,
            SerialNumbers = SerialNumbers.ToList()
        };
    }

    public void UpdateFromResponseBatch(SerialNumbersResponseBatch responseBatch)
    {
        PoolType = responseBatch.PoolType;
        MinimumBatchSize = responseBatch.MinimumBatchSize;

        // Removals are applied before additions, and a null list in the response is skipped by the
        // null-conditional operator.
        responseBatch.RemoveSerialNumbers?
            .ForEach(x => SerialNumbers.Remove(x));

        responseBatch.AddSerialNumbers?
            .ForEach(x => SerialNumbers.TryAdd(x));
    }
}

/*
 * The whole saved set of serial-number pools, keyed by pool type, which the repository persists.
 * It flattens every pool into request batches and merges response batches back in. Pools missing
 * from a response are left unchanged.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;

public class SavedSerialNumberBatches
{
    [Newtonsoft.Json.JsonProperty("serialNumberBatches", Required = Newtonsoft.Json.Required.Always)]
    public IDictionary<string, SavedSerialNumberBatch> SerialNumberBatches { get; set; } = new Dictionary<string, SavedSerialNumberBatch>();

    public ICollection<SerialNumbersRequestBatch> ToRequestBatches()
    {
        return SerialNumberBatches.Values
            .Select(x => x.ToRequestBatch())
            .ToList();
    }

    public void UpdateFromResponseBatches(ICollection<SerialNumbersResponseBatch> batches)
    {
        foreach (var batch in batches)
        {
            // A pool type not held yet gets an empty pool with minimum 0, which the response then
            // fills.
            if (!SerialNumberBatches.ContainsKey(batch.PoolType))
            {
                SerialNumberBatches[batch.PoolType] = new SavedSerialNumberBatch();
            }

            SerialNumberBatches[batch.PoolType].UpdateFromResponseBatch(batch);
        }
    }
}

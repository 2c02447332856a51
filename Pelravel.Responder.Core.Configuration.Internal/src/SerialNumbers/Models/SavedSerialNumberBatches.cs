/*
 * Holds all saved pools keyed by pool type, converts them into request batches and merges a server
 * reply into them.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;

public class SavedSerialNumberBatches
{
    [JsonProperty("serialNumberBatches", Required = Required.Always)]
    public IDictionary<string, SavedSerialNumberBatch> SerialNumberBatches { get; set; } = 
        new Dictionary<string, SavedSerialNumberBatch>();


    public ICollection<SerialNumbersRequestBatch> ToRequestBatches() =>
        SerialNumberBatches.Values.Select(x => x.ToRequestBatch()).ToList();


    public void UpdateFromResponseBatches(
        ICollection<SerialNumbersResponseBatch> batches)
    {
        foreach (var responseBatch in batches)
        {
            if (!SerialNumberBatches.ContainsKey(responseBatch.PoolType))
            {
                // A pool seen for the first time starts empty before the reply is applied; pools
                // missing from the reply are left as they are.
                SerialNumberBatches[responseBatch.PoolType] = new();
            }

            SerialNumberBatches[responseBatch.PoolType]
                .UpdateFromResponseBatch(responseBatch);
        }
    }
}

/*
 * One pool's saved state, serialised with Newtonsoft.Json. All three stored properties are
 * required, and the threshold flag is computed rather than stored.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;
using Newtonsoft.Json;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;

public class SavedSerialNumberBatch
{
    [JsonProperty("poolType", Required = Required.Always)]
    public string? PoolType { get; set; }

    [JsonProperty("minimumBatchSize", Required = Required.Always)]
    public int MinimumBatchSize { get; set; }

    [JsonIgnore]
    public bool IsBelowMinimumThreshold => SerialNumbers.Count < MinimumBatchSize;

    [JsonProperty("serialNumbers", Required = Required.Always)]
    public IList<string> SerialNumbers { get; set; } = new List<string>();


    public SerialNumbersRequestBatch ToRequestBatch() => new()
    {
        PoolType = PoolType,
        SerialNumbers = SerialNumbers.ToList()
    };


    public void UpdateFromResponseBatch(
        SerialNumbersResponseBatch responseBatch)
    {
        PoolType = responseBatch.PoolType;
        MinimumBatchSize = responseBatch.MinimumBatchSize;

        // Removals run before additions, and each removal takes out only the first matching
        // serial.
        responseBatch.RemoveSerialNumbers?
            .ForEach(x => SerialNumbers.Remove(x));

        responseBatch.AddSerialNumbers?
            .ForEach(x => SerialNumbers.TryAdd(x));
    }
}

/*
 * Lets search destinations be read from JSON by type: the "category" property picks the concrete
 * class, "rms" or "commonQuery", and the two enums give the same strings for typed code.
 */
using JsonSubTypes;
using System.Runtime.Serialization;
using Pelravel.Responder.Core.Configuration.Models.Shared.JsonConverter;
using NewtonsoftJsonSubtypes = JsonSubTypes.JsonSubtypes;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch
{
    [JsonConverter(typeof(JsonSubtypes), "category")]
    [NewtonsoftJsonSubtypes.KnownSubType(typeof(RMSSearchDestination), "rms")]
    [NewtonsoftJsonSubtypes.KnownSubType(typeof(CQSearchDestination), "commonQuery")]
    public interface ISearchDestination
    {
        SearchDestinationCategory Category
        {
            get;
        }

        string Name
        {
            get;
        }
    }

    /// <summary>
    /// SearchCategory and SearchDestinationCategory share wire strings but declare them in opposite
    /// order, so a numeric cast between them swaps Rms and CommonQuery.
    /// </summary>
    public enum SearchCategory
    {
        [EnumMember(Value = "commonQuery")]
        CommonQuery,
        [EnumMember(Value = "rms")]
        Rms
    }

    public enum SearchDestinationCategory
    {
        [EnumMember(Value = "rms")]
        Rms,
        [EnumMember(Value = "commonQuery")]
        CommonQuery,
    }
}

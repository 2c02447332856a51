/*
 * Holds the optional path to a list's contents, written as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class ListBinding : IListBinding
    {
        [JsonProperty("listContentsPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string ListContentsPath { get; set; }
    }
}

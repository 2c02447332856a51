/*
 * One sort key for ordering codes: a binding, a direction and a comparison, all required in JSON,
 * with value equality and hashing over those three properties.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class CodeOrderBy
{
    [JsonProperty("binding", Required = Required.Always)]
    public string Binding { get; set; }

    [JsonProperty("direction", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SortDirection Direction { get; set; }

    [JsonProperty("comparison", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SortComparison Comparison { get; set; }

    protected bool Equals(CodeOrderBy other)
    {
        return Binding == other.Binding && Direction == other.Direction && Comparison == other.Comparison;
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // An exact type match is required, so a subclass instance never equals a CodeOrderBy with
        // the same values.
        if (obj.GetType() != this.GetType()) return false;
        return Equals((CodeOrderBy)obj);
    }

    public override int GetHashCode()
    {
        // Combines the same values that Equals compares, so equal instances hash alike. Changing
        // one of them after the instance is stored as a set or dictionary key changes its hash.
        return HashCode.Combine(Binding, (int)Direction, (int)Comparison);
    }
}

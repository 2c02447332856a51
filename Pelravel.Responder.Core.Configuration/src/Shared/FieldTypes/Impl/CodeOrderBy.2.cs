/*
 * Ordering rule for codes: binding, direction and comparison, all required in the JSON, enums
 * written by name, and compared by value on all three.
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

    /// <summary>
    /// Both Binding strings must match ordinally (null equals null), and both enum values must
    /// match.
    /// </summary>
    protected bool Equals(CodeOrderBy other)
    {
        return Binding == other.Binding && Direction == other.Direction && Comparison == other.Comparison;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Uses a GetType comparison rather than a type test, so a derived instance never equals a
        // base instance.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((CodeOrderBy)obj);
    }

    /// <summary>
    /// Casts the enums to int and mirrors Equals, so equal objects hash alike. Mutating an instance
    /// held in a hashed collection strands it.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Binding, (int)Direction, (int)Comparison);
    }
}

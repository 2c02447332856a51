/*
 * Describes how a choice field draws its options from codes. It sets what to show first and
 * second, an optional category, restriction, default and filter, and a required ordering list.
 * Equality and hashing cover all seven properties, so bindings can be compared as values.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Sort;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class ChoiceFieldTypeCodeBinding : IChoiceFieldTypeCodeBinding
{
    [JsonProperty("category", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public CategoryBinding Category { get; set; }

    [JsonProperty("primaryDisplay", Required = Required.Always)]
    public string PrimaryDisplay { get; set; }

    [JsonProperty("secondaryDisplay", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string SecondaryDisplay { get; set; }

    [JsonProperty("restriction", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Restriction { get; set; }

    [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Default { get; set; }

    /// <summary>
    /// orderBy must be present in JSON; a new instance starts with an empty collection.
    /// </summary>
    [JsonProperty("orderBy", Required = Required.Always)]
    public ICollection<CodeOrderBy> OrderBy { get; set; } = new Collection<CodeOrderBy>();

    [JsonProperty("filter", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string? Filter { get; set; }

    protected bool Equals(ChoiceFieldTypeCodeBinding other)
    {
        // Strings compare by ordinal value, and Category uses CategoryBinding's own value
        // equality. The static Equals call treats two null categories as equal and a single null
        // as unequal.
        return Equals(Category, other.Category) && PrimaryDisplay == other.PrimaryDisplay &&
               SecondaryDisplay == other.SecondaryDisplay && Restriction == other.Restriction &&
               Default == other.Default && Filter == other.Filter &&
               (ReferenceEquals(OrderBy, other.OrderBy) || (OrderBy != null && other.OrderBy != null && OrderBy.SequenceEqual(other.OrderBy)));
    }

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // An exact type match is required, so a subclass instance never equals this type.
        if (obj.GetType() != this.GetType()) return false;
        return Equals((ChoiceFieldTypeCodeBinding)obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Category, PrimaryDisplay, SecondaryDisplay, Restriction, Default, Filter, OrderBy?.Count);
    }
}

/*
 * Describes the JSON shape of a code binding for a suggesting text field and gives it value
 * equality, so two bindings read from separate documents compare equal when their contents match.
 * The field-type specs in this namespace hold an instance of it as their code binding.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

public class SharedSuggestingTextCodeFieldTypeBinding : ISuggestingTextCodeFieldTypeBinding {
    /// <summary>
    /// Required.Always makes Json.NET reject the document if "select" is missing or null.
    /// </summary>
    [JsonProperty("select", Required = Required.Always)]
    public string Select { get; set; }

    [JsonProperty("category", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public CategoryBinding Category { get; set; }

    [JsonProperty("restriction", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Restriction { get; set; }

    [JsonProperty("default", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Default { get; set; }

    [JsonProperty("filter", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Filter { get; set; }

    /// <summary>
    /// Starts as an empty collection; because null is ignored on read, a JSON null or a missing key
    /// leaves this empty collection in place rather than null.
    /// </summary>
    [JsonProperty("orderBy", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<CodeOrderBy> OrderBy { get; set; } = new Collection<CodeOrderBy>();

    /// <summary>
    /// Compares strings ordinally and Category through the static object.Equals, so two null
    /// categories match. OrderBy matches when both refer to the same collection (including both
    /// null) or both are non-null with equal elements in the same order; one null and one empty do
    /// not match.
    /// </summary>
    protected bool Equals(SharedSuggestingTextCodeFieldTypeBinding other)
    {
        return Select == other.Select && Equals(Category, other.Category) && Restriction == other.Restriction
                                      && Default == other.Default && Filter == other.Filter
                                      && (ReferenceEquals(OrderBy, other.OrderBy)
                                          || (OrderBy != null && other.OrderBy != null && OrderBy.SequenceEqual(other.OrderBy)));
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact-type check means a subclass instance never equals a base instance, which keeps
        // the comparison symmetric.
        if (obj.GetType() != GetType()) return false;
        return Equals((SharedSuggestingTextCodeFieldTypeBinding)obj);
    }

    public override int GetHashCode()
    {
        // Hashes only the OrderBy count, not its elements; bindings that are equal always have
        // equal counts, so this stays consistent with Equals.
        return HashCode.Combine(Select, Category, Restriction, Default, Filter, OrderBy?.Count);
    }
}

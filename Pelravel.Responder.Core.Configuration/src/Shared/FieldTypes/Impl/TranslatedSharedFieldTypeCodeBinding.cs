/*
 * Serves as the base for per-locale code binding overrides: every entry must name its locale, and
 * each other setting is optional, staying null when absent and being omitted on write when null.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System.Collections.Generic;
using Newtonsoft.Json;

public class TranslatedSharedFieldTypeCodeBinding {
    [JsonProperty("category", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public CategoryBinding Category { get; set; }

    [JsonProperty("filter", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Filter { get; set; }

    [JsonProperty("restriction", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Restriction { get; set; }

    /// <summary>
    /// Has no initializer, unlike the shared suggesting binding, so an absent or null "orderBy"
    /// leaves this null.
    /// </summary>
    [JsonProperty("orderBy", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<CodeOrderBy> OrderBy { get; set; }

    [JsonProperty("default", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Default { get; set; }

    /// <summary>
    /// The only required key here; a missing or null locale fails deserialization.
    /// </summary>
    [JsonProperty("locale", Required = Required.Always)]
    public string Locale { get; set; }
}

/*
 * Record-shaped search input field holding nested search input fields, a grouping type and an
 * optional master entity, and exposing them through the shared record field interface. The
 * constructor sets the kind to Record in the base spec. Only SearchFields is serialized, under
 * "fields"; Fields is a read-only view of that same list, and Summary is always null.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// ReSharper disable once CheckNamespace
namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs.Field.Composite;

public class RecordSearchInputFieldSpec : BaseSearchInputFieldSpec<IRecordBinding, RecordBinding>,
    IRecordFieldSpec
{
    public RecordSearchInputFieldSpec() : base(SearchInputFieldKind.Record)
    {
    }

    [JsonProperty("fields", Required = Required.Always)]
    public List<ISearchInputFieldSpec> SearchFields { get; set; } = new();

    [JsonProperty("groupingType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public GroupingType GroupingType { get; set; }

    /// <summary>
    /// Optional; when it is null it is left out of the serialized JSON.
    /// </summary>
    [JsonProperty("masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    [JsonConverter(typeof(StringEnumConverter))]
    public MasterEntity? MasterEntity { get; set; }

    [JsonIgnore]
    public IReadOnlyCollection<IFieldSpec> Fields => SearchFields;

    [JsonIgnore]
    public IRecordFieldSummary Summary => null;
}

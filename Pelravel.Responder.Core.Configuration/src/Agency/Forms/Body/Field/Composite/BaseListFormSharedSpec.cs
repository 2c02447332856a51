/*
 * Abstract base for list form fields, whose kind is always List and whose binding is a list
 * binding. Beyond the composite children it reads a required item label and default item mode. It
 * also reads optional item label translations, conditional item modes and per-item validation
 * rules, which are omitted from output when null. Each subclass supplies Summary from its own JSON
 * shape.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;

public abstract class BaseListFormSharedSpec
    : BaseCompositeFormFieldSpec<IListBinding, ListBinding>,
        IListFieldSpec
{
    [JsonProperty("itemLabel", Required = Required.Always)]
    public string ItemLabel { get; set; }

    [JsonProperty("itemLabelTranslations", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation> ItemLabelTranslations { get; set; }

    [JsonProperty("defaultItemMode", Required = Required.Always)]
    public BlockingListItemMode DefaultItemMode { get; set; }

    [JsonProperty("dynamicItemMode", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<DynamicListItemModeConditionSpec> DynamicItemMode { get; set; }

    [JsonProperty("itemValidation", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<ValidationRule> ItemValidation { get; set; }

    /// <summary>
    /// Abstract so each subclass can deserialize its own summary type and still expose it through
    /// the shared list interface.
    /// </summary>
    public abstract IListFieldSummary Summary { get; }

    protected BaseListFormSharedSpec() : base(FormFieldKind.List)
    {
    }
}

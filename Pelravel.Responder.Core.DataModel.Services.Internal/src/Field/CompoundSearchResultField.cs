/*
 * Builds a text summary of a search result from a set of child primitive fields. The child fields
 * are either taken ready-made from the config or created by the field factory from child configs,
 * and they are indexed by name. Loading passes the JSON to every child, while saving and path
 * registration do nothing, so this field never writes back. ToDisplayString ignores its argument
 * and joins the children's display values in the order of the configured components, adding a
 * queued separator only once some text has already been written.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class CompoundSearchResultField : BasePrimitiveField<object>
{
    private readonly ConcatenateCompoundSearchResultDisplay _display;
    /// <summary>
    /// Keyed by child field name; two children with the same name make the constructor's
    /// ToDictionary throw.
    /// </summary>
    private readonly IDictionary<string, IInternalPrimitiveField> _summaryFields;

    public CompoundSearchResultField(IFieldContext context, ICompoundResultFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<CompoundSearchResultField>(), context, fieldConfig, DataType.String,
            CreateValidationBehaviour(context, fieldConfig))
    {
        _display = fieldConfig.Display;
        _summaryFields = CreateChildFields(context, fieldConfig)
            .ToDictionary(f => f.Name);
    }

    private static IValidationBehaviour CreateValidationBehaviour(IFieldContext context,
        ICompoundResultFieldConfig fieldConfig)
    {
        return context.BehaviourFactory.CreateFieldValidationBehaviour(fieldConfig.CustomValidators, null);
    }

    private static IReadOnlyCollection<IInternalPrimitiveField> CreateChildFields(IFieldContext context,
        ICompoundResultFieldConfig fieldConfig)
    {
        // Ready-made child fields win whenever the list is not null, even when it is empty; the
        // child configs are used only when it is null.
        return fieldConfig.ChildFields?.ToList() ??
               context.FieldFactory.CreateFields(fieldConfig.ChildConfigs);
    }

    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions loadOptions,
        IFormUpdateContext context)
    {
        foreach (IInternalPrimitiveField childField in _summaryFields.Values)
        {
            childField.LoadValue(root, bindingType, loadOptions, context);
        }
    }

    public override void SaveValue(JToken root, BindingType bindingType, NodeSaveOptions nodeSaveOptions)
    {
    }

    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
    }

    /// <summary>
    /// The field's own value is never used for display, so it defaults to null.
    /// </summary>
    protected override object GetDefaultValue() => null!;

    protected override string ToDisplayString(object value)
    {
        var displayString = "";
        // Separators are queued instead of appended at once, so a separator followed by an empty
        // value or by nothing is dropped.
        SeparatorConcatenateDisplayComponent? queuedSeparator = null;
        foreach (IConcatenateDisplayComponent component in _display.Components)
        {
            switch (component)
            {
                case FieldValueConcatenateDisplayComponent fieldValueComponent:
                {
                    // A component that names an unknown child is skipped silently.
                    if (_summaryFields.TryGetValue(fieldValueComponent.Field, out IInternalPrimitiveField? field))
                    {
                        string? valueString = field.ToDisplayValue();

                        if (!string.IsNullOrEmpty(valueString))
                        {
                            // No separator is written before the first non-blank text. Once
                            // written, the queued separator is cleared so it is used only once.
                            if (queuedSeparator != null && !string.IsNullOrWhiteSpace(displayString))
                            {
                                displayString += queuedSeparator.Value;
                                queuedSeparator = null;
                            }

                            displayString += valueString;
                        }
                    }

                    break;
                }
                case SeparatorConcatenateDisplayComponent separatorComponent:
                {
                    // Among separators queued with no written value between them, the higher
                    // Priority wins and ties keep the earlier one: for A, ", " (priority 1), empty
                    // B, " - " (priority 2), C the result is "A - C".
                    if (queuedSeparator == null || separatorComponent.Priority > queuedSeparator.Priority)
                    {
                        queuedSeparator = separatorComponent;
                    }

                    break;
                }
            }
        }

        return displayString;
    }
}

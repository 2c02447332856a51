using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseBoundPrimitiveField<TData, TFieldTypeSpec, TBindingSpec> : BasePrimitiveField<TData>, IBoundPrimitiveField
    where TFieldTypeSpec : IFieldTypeSpec
    where TBindingSpec : IBinding
{
    // Fields
    private readonly TFieldTypeSpec _fieldTypeSpec;
    private readonly TBindingSpec _dataBinding;
    private readonly TBindingSpec? _entityBinding;
    private readonly WorkflowBinding? _workflowBinding;

    // IBoundField Members
    public abstract bool IsBoundToPath(string path);
    public abstract bool HasBindingMatchingPath(ISet<string> paths, out string? matchingPath);
    public WorkflowBinding? WorkflowBinding => _workflowBinding;

    // Abstract Loading / Saving
    protected abstract TData? GetLoadedValue(JToken root, TBindingSpec binding);
    protected abstract void SaveValue(JToken root, TBindingSpec binding);

    // Propeties
    protected TFieldTypeSpec FieldTypeSpec => _fieldTypeSpec;
    protected TBindingSpec DataBinding => _dataBinding;
    protected TBindingSpec? EntityBinding => _entityBinding;
    private IJsonPathUtils PathUtils => FieldContext.PathUtils;

    // Constructor
    protected BaseBoundPrimitiveField(ILogger<BaseBoundPrimitiveField<TData, TFieldTypeSpec, TBindingSpec>> logger,
        IFieldContext context,
        IPrimitiveFieldConfig<TFieldTypeSpec, TBindingSpec> fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType, CreateValidationBehaviour(context, fieldConfig))
    {
        _fieldTypeSpec = fieldConfig.FieldType;
        _dataBinding = fieldConfig.DataBinding;
        _entityBinding = fieldConfig.EntityBinding;
        _workflowBinding = fieldConfig.WorkflowBinding;
    }

    private static IValidationBehaviour CreateValidationBehaviour(IFieldContext context,
        IPrimitiveFieldConfig<TFieldTypeSpec, TBindingSpec> fieldConfig)
    {
        return context.BehaviourFactory.CreateFieldValidationBehaviour(fieldConfig.CustomValidators, fieldConfig.FieldType);
    }

    // Parent Changes
    public override void InitialiseParentAndRoot(IInternalNode parent, IInternalRootNode root)
    {
        base.InitialiseParentAndRoot(parent, root);

        if (_workflowBinding != null)
        {
            parent.RegisterWorkflowBinding(_workflowBinding.Item, this);
        }
    }

    // Loading / Saving
    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions loadOptions, IFormUpdateContext context)
    {
        var binding = bindingType.ChooseBinding(DataBinding, EntityBinding);
        if (binding == null) return;

        var defaultIfEmptyValue = loadOptions.UseDefaultFallback ? GetDefaultValue() : default;
        var loadedValue = GetLoadedValue(root, binding);
        var valueOrDefault = loadedValue ?? defaultIfEmptyValue;

        var nodeIsDefaultOrHasNoValue = IsDefault || Equals(Value, null);

        TData? newValue = loadOptions.OverwriteMode switch
        {
            OverwriteMode.Default => nodeIsDefaultOrHasNoValue ? valueOrDefault : Value,
            OverwriteMode.DefaultOrPrefix => nodeIsDefaultOrHasNoValue ? valueOrDefault :
                IsCurrentValuePrefix(loadedValue) ? loadedValue : Value,
            OverwriteMode.Always => valueOrDefault,
            _ => throw new ArgumentOutOfRangeException()
        };

        LoadValue(root, binding, newValue, context);
    }

    protected virtual bool IsCurrentValuePrefix(TData? newValue) => false;

    public override void SaveValue(JToken root, BindingType bindingType, NodeSaveOptions nodeSaveOptions)
    {
        if (IsRetained && (!nodeSaveOptions.OnlyCopyable || _fieldTypeSpec.Copyable))
        {
            var binding = bindingType.ChooseBinding(DataBinding, EntityBinding);
            if (binding != null)
            {
                SaveValue(root, binding);
            }
        }
    }

    protected void LoadValue(JToken root, TBindingSpec binding, TData? value, IFormUpdateContext context)
    {
        // if we failed to read the value, then may be there is an icorrect one, which we cannot render
        // in such case we should read and save it as string, so we can generate error later
        // note, that possibly current implementation will not work for all types, we will need to discover it lately
        var str = value == null ? GetUnrepresentableValue(root, binding) : null;
        SetUnrepresentableValue(str, context);
        SetValue(value, context, false);
    }

    protected virtual string? GetUnrepresentableValue(JToken root, TBindingSpec binding)
    {
        return null;
    }

    // --- Load Primitives ---
    protected bool? LoadBoolean(JToken root, string path) => PathUtils.LoadBoolean(root, path);

    protected double? LoadReal(JToken root, string path) => PathUtils.LoadReal(root, path);

    protected long? LoadInteger(JToken root, string path) => PathUtils.LoadInteger(root, path);

    protected DateTime? LoadDateTime(JToken root, string path) => PathUtils.LoadDateTime(root, path);

    protected DateOnly? LoadDate(JToken root, string path) => PathUtils.LoadDate(root, path);

    protected YearMonth? LoadYearMonth(JToken root, string path) => PathUtils.LoadYearMonth(root, path);

    protected TimeOnly? LoadTime(JToken root, string path) => PathUtils.LoadTime(root, path);

    protected DateTimeOffset? LoadTimestamp(JToken root, string path) => PathUtils.LoadTimestamp(root, path);

    protected JToken? LoadJToken(JToken root, string path) => PathUtils.LoadJToken(root, path);

    /// <summary>
    /// Reads the JSON token located by the JSON-path expression <paramref name="path"/> within <paramref name="root"/>
    /// and maps it onto <typeparamref name="TData"/>.
    /// </summary>
    /// <param name="root">The root JSON document (or a currently scoped token).</param>
    /// <param name="path">A JSONPath expression that identifies the JSON object to load.</param>
    /// <returns>
    /// The deserialised <typeparamref name="TData"/> instance.
    /// </returns>
    protected TData? LoadObject(JToken root, string path)
        => PathUtils.LoadObject<TData>(root, path);

    /// <summary>
    /// Attempts to load a string value located at <paramref name="path"/>
    /// inside <paramref name="root"/> and return it as a <see cref="string"/>.
    /// </summary>
    /// <param name="root">
    /// The root <see cref="JToken"/> to evaluate.
    /// </param>
    /// <param name="path">
    /// A JSON path expression that identifies the string value to read.
    /// </param>
    /// <returns>
    /// The string stored at the specified path in the JSON document.
    /// </returns>
    protected string? LoadString(JToken root, string path) => PathUtils.LoadString(root, path);

    /// <summary>
    /// Loads a list of strings from the specified JSON path.
    /// </summary>
    /// <param name="root">
    /// The root <see cref="JToken"/> to evaluate.
    /// </param>
    /// <param name="path">
    /// A JSON path expression that identifies the array to read.
    /// </param>
    /// <returns>
    /// A <see cref="List{T}"/> containing the loaded string values.
    /// </returns>
    protected List<string> LoadStrings(JToken root, string path) => PathUtils.LoadStrings(root, path);

    // --- Safe Save Primitive Functions ---

    protected void SaveBoolean(JToken root, string path, bool? value) => PathUtils.SaveBoolean(root, path, value);

    protected void SaveReal(JToken root, string path, double? value) => PathUtils.SaveReal(root, path, value);

    protected void SaveInteger(JToken root, string path, long? value) => PathUtils.SaveInteger(root, path, value);

    protected void SaveDateTime(JToken root, string path, DateTime? value) => PathUtils.SaveDateTime(root, path, value);

    protected void SaveDate(JToken root, string path, DateOnly? value) => PathUtils.SaveDate(root, path, value);

    protected void SaveYearMonth(JToken root, string path, YearMonth? value) => PathUtils.SaveYearMonth(root, path, value);

    protected void SaveTime(JToken root, string path, TimeOnly? value) => PathUtils.SaveTime(root, path, value);

    protected void SaveTimestamp(JToken root, string path, DateTimeOffset? value) => PathUtils.SaveTimestamp(root, path, value);

    protected void SaveJToken(JToken root, string path, JToken? value) => PathUtils.SaveJToken(root, path, value);

    /// <summary>
    /// Saves a string value to the specified JSON path within the given root token.
    /// </summary>
    /// <param name="root">
    /// The root <see cref="JToken"/> in which the value should be saved.
    /// </param>
    /// <param name="path">
    /// A JSON path expression indicating where the value should be placed.
    /// </param>
    /// <param name="value">
    /// The string value to save.
    /// </param>
    protected void SaveString(JToken root, string path, string value)
    {
        PathUtils.SaveString(root, path, value);
    }
    
    /// <summary>
    /// Saves any value to the specified JSON path within the given root token.
    /// </summary>
    /// <param name="root">
    /// The root <see cref="JToken"/> in which the value should be saved.
    /// </param>
    /// <param name="path">
    /// A JSON path expression indicating where the value should be placed.
    /// </param>
    /// <param name="value">
    /// The value to be saved.
    /// </param>
    protected void SaveObject(JToken root, string path, object? value) => PathUtils.SaveObject(root, path, value);

    /// <summary>
    /// Saves a list of strings to the specified JSON path within the given root token.
    /// Saves the array only if it contains items unless empty array saving is requested with
    /// <paramref name="saveEmptyArray"/>.
    /// </summary>
    /// <param name="root">
    /// The root <see cref="JToken"/> in which the values should be saved.
    /// </param>
    /// <param name="path">
    /// A JSON path expression indicating where the values should be placed.
    /// </param>
    /// <param name="values">
    /// The collection of strings to save.
    /// </param>
    /// <param name="saveEmptyArray">
    /// Determines whether to save the array when it is empty
    /// </param>
    protected void SaveStrings(JToken root, string path, ICollection<string>? values, bool saveEmptyArray = false)
    {
        if (values != null && (values.Any() || saveEmptyArray))
            PathUtils.SaveStrings(root, path, values);
    }

    // --- Code Operations ---
    protected Code LoadCode(JToken root, string path, CodeTable codeTable, string? codeBinding = null)
    {
        return PathUtils.LoadCode(root, path, codeTable, codeBinding);
    }
    
    protected string? LoadUnrepresentableCode(JToken root, string path)
    {
        return PathUtils.LoadUnrepresentableCode(root, path);
    }

    protected List<Code> LoadCodesWithInvalidCodeFallback(JToken root, string path, CodeTable codeTable,
        string? codeBinding = null)
    {
        return PathUtils.LoadCodesWithInvalidCodeFallback(root, path, codeTable, codeBinding);
    }

    protected void SaveCode(JToken root, string path, Code code, string? codeBinding = null)
    {
        PathUtils.SaveCode(root, path, code, codeBinding);
    }

    // save code that failed to read for any reason - for it not to be lost
    protected void SaveUnrepresentableCode(JToken root, string path, string unrepresentableString)
    {
        PathUtils.SaveUnrepresentableCode(root, path, unrepresentableString, null);
    }

    protected void SaveCodes(JToken root, string path, ICollection<Code>? codes, string? codeBinding = null)
    {
        PathUtils.SaveCodes(root, path, codes, codeBinding);
    }

    // --- Event Handlers ---
    protected override void OnValueChanged(IFormUpdateContext context)
    {
        context.RecordEntityChange(_entityBinding);
        base.OnValueChanged(context);
    }
}

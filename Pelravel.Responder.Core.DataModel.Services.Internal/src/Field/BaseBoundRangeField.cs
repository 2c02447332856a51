/*
 * Binds a range value to one or two JSON paths: a required exact-or-min path and an optional max
 * path. Path matching, path-dictionary registration, capture of unreadable text and saving all
 * work from those two paths. Reading a value is left to subclasses through GetLoadedValue; when
 * the loaded value is null, the inherited load flow calls GetUnrepresentableValue here to keep the
 * raw text.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseBoundRangeField<TFieldTypeSpec> : BaseBoundPrimitiveField<IRangeValue, TFieldTypeSpec, IRangePrimitiveBinding>, IInternalRangeField
    where TFieldTypeSpec : IFieldTypeSpec
{
    private string? _path;

    // RangeField Members
    public abstract bool IsRange { get; }

    // Constructor
    protected BaseBoundRangeField(ILogger<BaseBoundPrimitiveField<IRangeValue, TFieldTypeSpec, IRangePrimitiveBinding>> logger,
        IFieldContext context,
        IPrimitiveFieldConfig<TFieldTypeSpec, IRangePrimitiveBinding> fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType)
    {
    }

    protected override IRangeValue? GetDefaultValue() => null;

    protected override string? ToDisplayString(IRangeValue? value) => value?.DisplayValue;

    // BoundField Overrides
    public override bool IsBoundToPath(string path)
    {
        // Uses the static object.Equals, so a null MaxPath never matches a non-null path.
        return Equals(DataBinding.ExactOrMinPath, path) || Equals(DataBinding.MaxPath, path);
    }

    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
        // Only the exact-or-min path is handed to the shared helper; _path goes by reference so
        // the helper may write to it.
        AddSelfToPathDictionary(dictionary, ref _path, DataBinding.ExactOrMinPath);
    }

    public override bool HasBindingMatchingPath(ISet<string> paths, out string? matchingPath)
    {
        // The min path is tested first, so when the set holds both paths the min path is reported;
        // the max path is tried only when the binding has one.
        matchingPath = paths.Contains(DataBinding.ExactOrMinPath) ? DataBinding.ExactOrMinPath
            : DataBinding.HasMaxPath() && paths.Contains(DataBinding.MaxPath!) ? DataBinding.MaxPath : null;
        return matchingPath != null;
    }

    protected override string? GetUnrepresentableValue(JToken root, IRangePrimitiveBinding binding)
    {
        // Each part is read back as a plain string and the two are combined into one value, so
        // text that failed to load as a range is kept for a later error.
        var minStr = LoadString(root, binding.ExactOrMinPath);
        var maxStr = binding.HasMaxPath() ? LoadString(root, binding.MaxPath!) : null;
        
        var originalValue = new SeparatedValue(minStr, maxStr);
        return originalValue.ToCombinedValue();
    }

    // Loading / Saving
    protected override void SaveValue(JToken root, IRangePrimitiveBinding binding)
    {
        // A null value writes nothing, so this call leaves the JSON at both paths unchanged.
        if (Value == null) return;
            
        if (Value.Min != null)
            SaveInteger(root, binding.ExactOrMinPath, Value.Min);

        // Max is written only when the binding has a max path, Max is set and the value is a
        // range; for an exact value with Min 5 and IsRange false, only 5 is written, to the min
        // path.
        if (binding.HasMaxPath() && Value.Max != null && Value.IsRange)
            SaveInteger(root, binding.MaxPath!, Value.Max);
    }
}

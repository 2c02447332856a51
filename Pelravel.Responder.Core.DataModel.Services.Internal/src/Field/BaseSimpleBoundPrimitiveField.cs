/*
 * Gives a primitive field a single field path and uses DataBinding.FieldPath for path matching,
 * path lookup and registration in the path dictionary.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public abstract class BaseSimpleBoundPrimitiveField<TData, TFieldTypeSpec, TBinding>
    : BaseBoundPrimitiveField<TData, TFieldTypeSpec, TBinding>
    where TFieldTypeSpec : IFieldTypeSpec
    where TBinding : ISimplePrimitiveBinding
  {
    /// <summary>
    /// Storage that the base helper receives by reference together with the binding path when this
    /// field registers itself.
    /// </summary>
    private string? _path;

    protected BaseSimpleBoundPrimitiveField(
      ILogger<BaseSimpleBoundPrimitiveField<TData, TFieldTypeSpec, TBinding>> logger,
      IFieldContext context,
      IPrimitiveFieldConfig<TFieldTypeSpec, TBinding> fieldConfig,
      DataType dataType)
      : base(logger, context, fieldConfig, dataType)
    {

    }

    /// <summary>
    /// Uses string.Equals, which is ordinal and case-sensitive, so "A.b" does not match "a.b".
    /// </summary>
    public override bool IsBoundToPath(string path) => DataBinding.FieldPath.Equals(path);

    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
      AddSelfToPathDictionary(dictionary, ref _path, DataBinding.FieldPath);
    }

    public override bool HasBindingMatchingPath(ISet<string> paths, [MaybeNullWhen(false)] out string matchingPath)
    {
      // For example, with paths {"a.b"} and FieldPath "a.b" the method returns true with
      // matchingPath "a.b". With any other set it returns false and null.
      matchingPath
        = paths.Contains(DataBinding.FieldPath)
          ? DataBinding.FieldPath
          : null;

      return matchingPath != null;
    }
  }
}

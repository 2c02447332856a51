/*
 * A code field for choice-type fields that binds through IChoicePrimitiveBinding and exposes the
 * code binding's primary and secondary display settings to callers.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public abstract class BaseChoiceField<TData, TCodeBinding, TFieldTypeSpec> : BaseCodeField<TData, TFieldTypeSpec, TCodeBinding, IChoicePrimitiveBinding>
    where TCodeBinding : IChoiceFieldTypeCodeBinding
    where TFieldTypeSpec : IChoiceFieldTypeSpec

{
    // Constructor
    protected BaseChoiceField(
        ILogger<BaseChoiceField<TData, TCodeBinding, TFieldTypeSpec>> logger,
        IFieldContext context, 
        ICodePrimitiveFieldConfig<TFieldTypeSpec, IChoicePrimitiveBinding, TCodeBinding> fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType)
    {
        // Both settings are copied once here from the current code binding; they are get-only, so
        // a later change to the dynamic binding does not update them.
        PrimaryDisplay  = CodeBinding.PrimaryDisplay;
        SecondaryDisplay = CodeBinding.SecondaryDisplay;
    }

    public string PrimaryDisplay { get; }

    public string SecondaryDisplay { get; }
}

/*
 * Configures primitive form fields whose values come from code tables. The generic base adds a
 * dynamic code binding and an optional code-table override to the primitive field config. Four
 * closed subclasses fix the field-type spec, the value binding and the code binding for choice,
 * multiselect choice, suggesting text and multiselect suggesting text fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class CodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>
        : PrimitiveFieldConfig<TFieldType, TBinding>, ICodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>
        where TFieldType : IFieldTypeSpec
        where TBinding : IBinding
        where TCodeBinding : ISharedCodeFieldTypeBinding
    {
        public IDynamicCodeBinding<TCodeBinding> DynamicCodeBinding { get; set; }
        /// <summary>
        /// Nullable, so a config can leave it unset.
        /// </summary>
        public CodeTable? CodeTableOverride { get; set; }

        protected override TFieldType CreateDefaultFieldType()
        {
            // Code fields have no fallback field type, so any call that asks the base for a
            // default fails with NotSupportedException.
            throw new NotSupportedException("No default field type for code fields");
        }
    }

    public class ChoiceFieldConfig : CodePrimitiveFieldConfig<ISimpleChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>, IChoiceFieldConfig
    {
    }

    public class MultiselectChoiceFieldConfig : CodePrimitiveFieldConfig<IMultiselectChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>, IMultiselectChoiceFieldConfig
    {
    }

    public class SuggestingTextFieldConfig : CodePrimitiveFieldConfig<ISingleSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>, ISuggestingTextFieldConfig
    {
    }

    public class MultiselectSuggestingTextFieldConfig : CodePrimitiveFieldConfig<IMultiselectSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>, IMultiselectSuggestingTextFieldConfig
    {
    }
}

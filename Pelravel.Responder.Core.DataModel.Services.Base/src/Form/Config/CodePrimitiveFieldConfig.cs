/*
 * Configuration for primitive fields backed by codes, adding an optional dynamic code binding and
 * an optional code table override to the primitive field settings.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class CodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding> :
        PrimitiveFieldConfig<TFieldType, TBinding>, ICodePrimitiveFieldConfig<TFieldType, TBinding, TCodeBinding>
        where TFieldType : IFieldTypeSpec
        where TBinding : IBinding
        where TCodeBinding : ISharedCodeFieldTypeBinding
    {
        public IDynamicCodeBinding<TCodeBinding>? DynamicCodeBinding { get; set; }
        public CodeTable? CodeTableOverride { get; set; }

        /// <summary>
        /// There is no default field type for code fields, so reaching the default path throws
        /// NotSupportedException.
        /// </summary>
        protected override TFieldType CreateDefaultFieldType()
        {
            throw new NotSupportedException("No default field type for code fields");
        }
    }
}

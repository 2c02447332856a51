/*
 * Base for primitive fields whose binding names a single field path; it answers path queries by
 * comparing against that one path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseSimpleBoundPrimitiveField<TData, TFieldTypeSpec, TBinding> :
        BaseBoundPrimitiveField<TData, TFieldTypeSpec, TBinding>
        where TFieldTypeSpec : IFieldTypeSpec where TBinding : ISimplePrimitiveBinding
    {
        protected BaseSimpleBoundPrimitiveField(ILogger<BaseSimpleBoundPrimitiveField<TData, TFieldTypeSpec, TBinding>> logger,
            IFieldContext context, IPrimitiveFieldConfig<TFieldTypeSpec, TBinding> fieldConfig, DataType dataType) :
            base(logger, context, fieldConfig, dataType)
        {
        }

        /// <summary>
        /// string.Equals is ordinal and case-sensitive, so paths must match exactly, and a null
        /// path gives false.
        /// </summary>
        public override bool IsBoundToPath(string path)
        {
            return DataBinding.FieldPath.Equals(path);
        }

        /// <summary>
        /// Membership uses the set's own comparer. The value reported back is the binding's
        /// FieldPath, which may differ in case from the set element under a case-insensitive
        /// comparer.
        /// </summary>
        public override bool HasBindingMatchingPath(ISet<string> paths, out string? matchingPath)
        {
            matchingPath = paths.Contains(DataBinding.FieldPath) ? DataBinding.FieldPath : null;
            return matchingPath != null;
        }
    }
}

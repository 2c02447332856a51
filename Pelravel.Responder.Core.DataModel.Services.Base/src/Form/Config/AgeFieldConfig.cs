/*
 * Configures an age field as a primitive field whose value goes through a range binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class AgeFieldConfig
        : PrimitiveFieldConfig<IAgeFieldTypeSpec, IRangePrimitiveBinding>,
            IAgeFieldConfig
    {
        /// <summary>
        /// The default spec sets only the variant, to Whole; every call builds a new instance.
        /// </summary>
        protected override IAgeFieldTypeSpec CreateDefaultFieldType() => new AgeFieldTypeSpec
        {
            Variant = AgeFieldTypeVariant.Whole
        };
    }
}

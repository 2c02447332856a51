/*
 * Configures a boolean field as a primitive field with a simple binding, and gives it a default
 * spec with labels for true and false.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class BooleanFieldConfig 
        : PrimitiveFieldConfig<IBooleanFieldTypeSpec, ISimplePrimitiveBinding>,
            IBooleanFieldConfig
    {
        /// <summary>
        /// Both labels are read from the Resources class each time a default spec is built, so this
        /// config does not cache them.
        /// </summary>
        protected override IBooleanFieldTypeSpec CreateDefaultFieldType() => new BooleanFieldTypeSpec
        {
            TrueLabel = Resources.DataModel_Boolean_DefaultTrueLabel,
            FalseLabel = Resources.DataModel_Boolean_DefaultFalseLabel
        };
    }
}

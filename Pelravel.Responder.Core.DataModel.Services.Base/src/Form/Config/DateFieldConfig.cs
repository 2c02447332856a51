/*
 * Configures a date field as a primitive field with a simple binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class DateFieldConfig 
        : PrimitiveFieldConfig<IDateFieldTypeSpec, ISimplePrimitiveBinding>,
            IDateFieldConfig
    {
        /// <summary>
        /// Only proximity is set by default, to FarPast; every other spec property keeps its own
        /// default.
        /// </summary>
        protected override IDateFieldTypeSpec CreateDefaultFieldType() => new DateFieldTypeSpec
        {
            Proximity = DateFieldTypeProximity.FarPast
        };
    }
}

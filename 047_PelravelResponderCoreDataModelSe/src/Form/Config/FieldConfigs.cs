using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config {
    public class IntegerFieldConfig : PrimitiveFieldConfig<IIntegerFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IIntegerFieldConfig {
        protected override IIntegerFieldTypeSpec CreateDefaultFieldType()
        {
            return new IntegerFieldTypeSpec()
            {
                Category = IntegerFieldTypeCategory.Count
            };
        }
    }
    public class LocationFieldConfig : PrimitiveFieldConfig<ILocationFieldTypeSpec, Configuration.Models.Shared.Binding.ILocationPrimitiveBinding>, ILocationFieldConfig {
        protected override ILocationFieldTypeSpec CreateDefaultFieldType() {
            return new LocationFieldTypeSpec();
        }
    }
    public class MeasurementFieldConfig : PrimitiveFieldConfig<IMeasurementFieldTypeSpec, Configuration.Models.Shared.Binding.IRangePrimitiveBinding>, IMeasurementFieldConfig {
        protected override IMeasurementFieldTypeSpec CreateDefaultFieldType() {
            return new MeasurementFieldTypeSpec()
            {
                Variant = MeasurementFieldTypeVariant.Decimal
            };
        }
    }
    public class MultiselectTextFieldConfig : PrimitiveFieldConfig<IMultiselectTextFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IMultiselectTextFieldConfig {
        protected override IMultiselectTextFieldTypeSpec CreateDefaultFieldType() {
            return new MultiselectTextFieldTypeSpec()
            {
                Category = TextFieldTypeCategory.Chosen,
                Variant = TextFieldTypeVariant.SingleLine,
                Case = TextFieldTypeCase.AsEntered
            };
        }
    }
    public class PhotosFieldConfig : PrimitiveFieldConfig<IPhotosFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IPhotosFieldConfig {
        protected override IPhotosFieldTypeSpec CreateDefaultFieldType() {
            return new PhotosFieldTypeSpec();
        }
    }
    public class RealFieldConfig : PrimitiveFieldConfig<IRealFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IRealFieldConfig {
        protected override IRealFieldTypeSpec CreateDefaultFieldType()
        {
            return new RealFieldTypeSpec()
            {
                Category = RealFieldTypeCategory.Whole
            };
        }
    }
    public class SignatureFieldConfig : PrimitiveFieldConfig<ISignatureFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ISignatureFieldConfig {
        protected override ISignatureFieldTypeSpec CreateDefaultFieldType() {
            return new SignatureFieldTypeSpec();
        }
    }
    public class TextFieldConfig : PrimitiveFieldConfig<ITextFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITextFieldConfig {
        protected override ITextFieldTypeSpec CreateDefaultFieldType()
        {
            return new TextFieldTypeSpec()
            {
                Category = TextFieldTypeCategory.Chosen,
                Variant = TextFieldTypeVariant.SingleLine,
                Case = TextFieldTypeCase.AsEntered
            };
        }
    }
    public class TimeFieldConfig : PrimitiveFieldConfig<ITimeFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITimeFieldConfig {
        protected override ITimeFieldTypeSpec CreateDefaultFieldType()
        {
            return new TimeFieldTypeSpec()
            {
                Proximity = TimeFieldTypeProximity.Occupation
            };
        }
    }
    public class TimestampFieldConfig : PrimitiveFieldConfig<ITimestampFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITimestampFieldConfig {
        protected override ITimestampFieldTypeSpec CreateDefaultFieldType()
        {
            return new TimestampFieldTypeSpec()
            {
                Proximity = TimestampFieldTypeProximity.Occupation
            };
        }
    }
    public class YearMonthFieldConfig : PrimitiveFieldConfig<IYearMonthFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IYearMonthFieldConfig {
        protected override IYearMonthFieldTypeSpec CreateDefaultFieldType()
        {
            return new YearMonthFieldTypeSpec()
            {
                Proximity = YearMonthFieldTypeProximity.Spent
            };
        }
    }
}

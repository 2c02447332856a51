/*
 * Concrete primitive field configurations, one per field kind. Each class closes
 * PrimitiveFieldConfig over its kind's field-type spec interface and a binding interface, and
 * overrides CreateDefaultFieldType to build that kind's default spec. Location pairs with
 * ILocationPrimitiveBinding and Measurement with IRangePrimitiveBinding, while every other class
 * uses ISimplePrimitiveBinding. Each override returns a fresh spec instance, so no two calls share
 * one object.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config {
    public class IntegerFieldConfig : PrimitiveFieldConfig<IIntegerFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IIntegerFieldConfig {
        protected override IIntegerFieldTypeSpec CreateDefaultFieldType()
        {
            // Only Category is set, to Generic; every other spec property keeps whatever
            // IntegerFieldTypeSpec initializes it to.
            return new IntegerFieldTypeSpec()
            {
                Category = IntegerFieldTypeCategory.Generic
            };
        }
    }
    public class LocationFieldConfig : PrimitiveFieldConfig<ILocationFieldTypeSpec, Configuration.Models.Shared.Binding.ILocationPrimitiveBinding>, ILocationFieldConfig {
        protected override ILocationFieldTypeSpec CreateDefaultFieldType() {
            // No properties are set, so the default location spec is whatever
            // LocationFieldTypeSpec's parameterless constructor produces.
            return new LocationFieldTypeSpec();
        }
    }
    public class MeasurementFieldConfig : PrimitiveFieldConfig<IMeasurementFieldTypeSpec, Configuration.Models.Shared.Binding.IRangePrimitiveBinding>, IMeasurementFieldConfig {
        protected override IMeasurementFieldTypeSpec CreateDefaultFieldType() {
            // Measurements default to the Decimal variant, and this config pairs with a range
            // binding rather than a simple one.
            return new MeasurementFieldTypeSpec()
            {
                Variant = MeasurementFieldTypeVariant.Decimal
            };
        }
    }
    public class MultiselectTextFieldConfig : PrimitiveFieldConfig<IMultiselectTextFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IMultiselectTextFieldConfig {
        protected override IMultiselectTextFieldTypeSpec CreateDefaultFieldType() {
            // Uses the same Generic, Sentence and Mixed defaults as TextFieldConfig, applied to
            // the multiselect spec.
            return new MultiselectTextFieldTypeSpec()
            {
                Category = TextFieldTypeCategory.Generic,
                Variant = TextFieldTypeVariant.Sentence,
                Case = TextFieldTypeCase.Mixed
            };
        }
    }
    public class PhotosFieldConfig : PrimitiveFieldConfig<IPhotosFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IPhotosFieldConfig {
        protected override IPhotosFieldTypeSpec CreateDefaultFieldType() {
            // Photos carry no default settings beyond the spec's own constructor.
            return new PhotosFieldTypeSpec();
        }
    }
    public class RealFieldConfig : PrimitiveFieldConfig<IRealFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IRealFieldConfig {
        protected override IRealFieldTypeSpec CreateDefaultFieldType()
        {
            // Real numbers default only their Category, to Generic, mirroring the integer config.
            return new RealFieldTypeSpec()
            {
                Category = RealFieldTypeCategory.Generic
            };
        }
    }
    public class RichTextFieldConfig : PrimitiveFieldConfig<IRichTextFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IRichTextFieldConfig {
        protected override IRichTextFieldTypeSpec CreateDefaultFieldType() {
            // Rich text gets a bare spec with nothing set.
            return new RichTextFieldTypeSpec();
        }
    }
    public class SignatureFieldConfig : PrimitiveFieldConfig<ISignatureFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ISignatureFieldConfig {
        protected override ISignatureFieldTypeSpec CreateDefaultFieldType() {
            // The signature spec is created bare, like the photos and rich text specs.
            return new SignatureFieldTypeSpec();
        }
    }
    public class TextFieldConfig : PrimitiveFieldConfig<ITextFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITextFieldConfig {
        protected override ITextFieldTypeSpec CreateDefaultFieldType()
        {
            // Plain text defaults to the Generic category, Sentence variant and Mixed case.
            return new TextFieldTypeSpec()
            {
                Category = TextFieldTypeCategory.Generic,
                Variant = TextFieldTypeVariant.Sentence,
                Case = TextFieldTypeCase.Mixed
            };
        }
    }
    public class TimeFieldConfig : PrimitiveFieldConfig<ITimeFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITimeFieldConfig {
        protected override ITimeFieldTypeSpec CreateDefaultFieldType()
        {
            // Time of day defaults to NearPast proximity, the same as timestamps.
            return new TimeFieldTypeSpec()
            {
                Proximity = TimeFieldTypeProximity.NearPast
            };
        }
    }
    public class TimestampFieldConfig : PrimitiveFieldConfig<ITimestampFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, ITimestampFieldConfig {
        protected override ITimestampFieldTypeSpec CreateDefaultFieldType()
        {
            // Timestamps default to NearPast, while year-month values below default to FarPast.
            return new TimestampFieldTypeSpec()
            {
                Proximity = TimestampFieldTypeProximity.NearPast
            };
        }
    }
    public class YearMonthFieldConfig : PrimitiveFieldConfig<IYearMonthFieldTypeSpec, Configuration.Models.Shared.Binding.ISimplePrimitiveBinding>, IYearMonthFieldConfig {
        protected override IYearMonthFieldTypeSpec CreateDefaultFieldType()
        {
            // FarPast is the only proximity default in this file that differs from NearPast.
            return new YearMonthFieldTypeSpec()
            {
                Proximity = YearMonthFieldTypeProximity.FarPast
            };
        }
    }
}

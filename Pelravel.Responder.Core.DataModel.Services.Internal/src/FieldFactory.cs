/*
 * Turns field specs and configs into field objects for a form. A spec is first converted to a
 * config by the injected config factory. The config's runtime type is then matched against config
 * interfaces to pick the concrete field class. Record and list configs are handled at the top
 * level, anything that produces a primitive value goes through a second dispatch, and plain
 * primitive configs go through a third. Every field built by one factory receives the same field
 * context instance.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form
{
    public class FieldFactory : IFieldFactory
    {
        private readonly IFieldConfigFactory _fieldConfigFactory;
        /// <summary>
        /// Shared by every field this factory builds and passed unchanged into each field's
        /// constructor.
        /// </summary>
        private readonly IFieldContext _fieldContext;

        public FieldFactory(IFieldConfigFactory fieldConfigFactory, IFieldContext fieldContext)
        {
            _fieldConfigFactory = fieldConfigFactory;
            _fieldContext = fieldContext;
        }

        public IInternalField CreateField(IFieldSpec spec)
        {
            var config = _fieldConfigFactory.CreateConfig(spec);
            return CreateField(config);
        }

        public IInternalPrimitiveField CreateField(IPrimitiveProducingFieldSpec spec)
        {
            var config = _fieldConfigFactory.CreatePrimitiveProducingConfig(spec);
            return CreateField(config);
        }

        public IInternalField CreateField(IFieldConfig config)
        {
            // Arms are tried top to bottom, so a config that implements several of these
            // interfaces gets the first matching field type. The primitive-producing arm binds c
            // as IPrimitiveProducingFieldConfig, so it calls the overload below rather than
            // recursing into this one. Any other config type throws ArgumentOutOfRangeException.
            return config switch
            {
                IPrimitiveProducingFieldConfig c => CreateField(c),
                IRecordFieldConfig c => new RecordField(_fieldContext, c),
                IListFieldConfig c => new ListField(_fieldContext, c),
                _ => throw new ArgumentOutOfRangeException(nameof(config), config, null)
            };
        }

        public IInternalPrimitiveField CreateField(IPrimitiveProducingFieldConfig config)
        {
            // Compound result configs are checked before plain primitive configs, so a config
            // implementing both interfaces becomes a CompoundSearchResultField.
            return config switch 
            {
                ICompoundResultFieldConfig c => new CompoundSearchResultField(_fieldContext, c),
                IPrimitiveFieldConfig c => CreatePrimitiveField(c),
                _ => throw new ArgumentOutOfRangeException(nameof(config), config, null)
            };
        }

        public IReadOnlyCollection<IInternalField> CreateFields(IEnumerable<IFieldConfig> configs)
        {
            // ToList builds every field at once, so an unsupported config throws here rather than
            // during later enumeration. An empty input gives an empty collection.
            return configs
                .Select(CreateField)
                .ToList();
        }

        public IReadOnlyCollection<IInternalPrimitiveField> CreateFields(IEnumerable<IPrimitiveProducingFieldConfig> configs)
        {
            // Same eager behaviour as the overload above, with each config routed through the
            // primitive-producing dispatch.
            return configs
                .Select(CreateField)
                .ToList();
        }

        private IInternalPrimitiveField CreatePrimitiveField(IPrimitiveFieldConfig config)
        {
            // Measurement configs match only when their variant is a height or weight variant. A
            // measurement config with any other variant skips both arms and reaches the throwing
            // default, unless it also implements a later interface. As above, arm order settles
            // any config that implements more than one of these interfaces.
            return config switch
            {
                IAddressFieldConfig c => new AddressField(_fieldContext, c),
                IAgeFieldConfig c => new AgeField(_fieldContext, c),
                IBooleanFieldConfig c => new BooleanField(_fieldContext, c),
                IChoiceFieldConfig c => new ChoiceField(_fieldContext, c),
                ICommentFieldConfig c => new CommentField(_fieldContext, c),
                IDateFieldConfig c => new DateField(_fieldContext, c),
                IDependentChoiceFieldConfig c => new DependentChoiceField(_fieldContext, c),
                IDependentMultiselectChoiceFieldConfig c => new DependentMultiselectChoiceField(_fieldContext, c),
                IDependentSuggestingTextFieldConfig c => new DependentSuggestingTextField(_fieldContext, c),
                IDependentMultiselectSuggestingTextFieldConfig c => new DependentMultiselectSuggestingTextField(_fieldContext, c),
                IIntegerFieldConfig c => new IntegerField(_fieldContext, c),
                ILocationFieldConfig c => new LocationField(_fieldContext, c),
                IMeasurementFieldConfig c when c.FieldType.Variant.IsHeightVariant() => new HeightMeasurementField(_fieldContext, c),
                IMeasurementFieldConfig c when c.FieldType.Variant.IsWeightVariant() => new WeightMeasurementField(_fieldContext, c),
                IMultiselectChoiceFieldConfig c => new MultiselectChoiceField(_fieldContext, c),
                IMultiselectListItemChoiceFieldConfig c => new MultiselectListItemChoiceField(_fieldContext, c),
                IMultiselectSuggestingTextFieldConfig c => new MultiselectSuggestingTextField(_fieldContext, c),
                IMultiselectTextFieldConfig c => new MultiselectTextField(_fieldContext, c),
                IPhotosFieldConfig c => new PhotosField(_fieldContext, c),
                IRealFieldConfig c => new RealField(_fieldContext, c),
                ISignatureFieldConfig c => new SignatureField(_fieldContext, c),
                ISimpleListItemChoiceFieldConfig c => new ListItemChoiceField(_fieldContext, c),
                ISuggestingTextFieldConfig c => new SuggestingTextField(_fieldContext, c),
                ITextFieldConfig c => new TextField(_fieldContext, c),
                ITimeFieldConfig c => new TimeField(_fieldContext, c),
                ITimestampFieldConfig c => new TimestampField(_fieldContext, c),
                IYearMonthFieldConfig c => new YearMonthField(_fieldContext, c),
                IRichTextFieldConfig c => new RichTextField(_fieldContext, c),
                _ => throw new ArgumentOutOfRangeException(nameof(config), config, null)
            };
        }
    }
}

/*
 * Builds field objects from field specs or configs. Specs are first turned into configs by the
 * config factory, and each config is then matched by its runtime interface type to one concrete
 * field class. Primitive-producing configs go through a second dispatch, and plain primitive
 * configs through a third. Every field created shares the single field context injected at
 * construction. Any config that no arm recognises throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form
{
  public class FieldFactory : IFieldFactory
  {
    private readonly IFieldConfigFactory _fieldConfigFactory;
    /// <summary>
    /// Handed to every field this factory creates, so all of them share one context instance.
    /// </summary>
    private readonly IFieldContext       _fieldContext;

    public FieldFactory(IFieldConfigFactory fieldConfigFactory, IFieldContext fieldContext)
    {
      _fieldConfigFactory = fieldConfigFactory;
      _fieldContext       = fieldContext;
    }

    /// <summary>
    /// Converts the spec through the config factory, then reuses the config overload, so spec and
    /// config input go through the same dispatch.
    /// </summary>
    public IInternalField CreateField(IFieldSpec spec)
    {
      var config = _fieldConfigFactory.CreateConfig(spec);
      return CreateField(config);
    }

    /// <summary>
    /// Uses the config factory's primitive-producing path, so the result is typed as a primitive
    /// field.
    /// </summary>
    public IInternalPrimitiveField CreateField(IPrimitiveProducingFieldSpec spec)
    {
      var config = _fieldConfigFactory.CreatePrimitiveProducingConfig(spec);
      return CreateField(config);
    }

    public IInternalField CreateField(IFieldConfig config)
    {
      // Arms are tried top to bottom, so a config that implements several of these interfaces gets
      // the first match. A null config matches no type pattern and reaches the throwing arm.
      IInternalField field = config switch
                             {
                               IPrimitiveProducingFieldConfig cfg => CreateField(cfg),
                               IRecordFieldConfig cfg             => new RecordField(_fieldContext, cfg),
                               IListFieldConfig cfg               => new ListField(_fieldContext, cfg),
                               _                                  => throw new ArgumentOutOfRangeException(nameof(config), config, null)
                             };
      return field;
    }

    public IInternalPrimitiveField CreateField(IPrimitiveProducingFieldConfig config)
    {
      // Compound result configs are tested before plain primitive ones, so a config implementing
      // both becomes a CompoundSearchResultField.
      IInternalPrimitiveField field = config switch
                                      {
                                        ICompoundResultFieldConfig cfg => new CompoundSearchResultField(_fieldContext, cfg),
                                        IPrimitiveFieldConfig cfg      => CreatePrimitiveField(cfg),
                                        _                              => throw new ArgumentOutOfRangeException(nameof(config), config, null)
                                      };
      return field;
    }


    public IReadOnlyCollection<IInternalField> CreateFields(IEnumerable<IFieldConfig> configs)
    {
      // The method group binds to the IFieldConfig overload. ToList builds every field at once, so
      // a bad config throws here rather than on later enumeration. An empty sequence gives an
      // empty list.
      return configs.Select(CreateField).ToList();
    }

    public IReadOnlyCollection<IInternalPrimitiveField> CreateFields(IEnumerable<IPrimitiveProducingFieldConfig> configs)
    {
      // Binds to the primitive-producing overload and, like the general version, builds every
      // field eagerly.
      return configs.Select(CreateField).ToList();
    }

    /// <summary>
    /// Arms are tested in order and the first match wins. A measurement config whose variant is
    /// neither height nor weight matches neither guarded arm and keeps falling through. Unless it
    /// also implements a later interface, it reaches the throwing arm.
    /// </summary>
    private IInternalPrimitiveField CreatePrimitiveField(IPrimitiveFieldConfig config)
    {
      return config switch
             {
               IAddressFieldConfig cfg                      => new AddressField(_fieldContext, cfg),
               IAgeFieldConfig cfg                          => new AgeField(_fieldContext, cfg),
               IBooleanFieldConfig cfg                      => new BooleanField(_fieldContext, cfg),
               IChoiceFieldConfig cfg                       => new ChoiceField(_fieldContext, cfg),
               ICommentFieldConfig cfg                      => new CommentField(_fieldContext, cfg),
               IDateFieldConfig cfg                         => new DateField(_fieldContext, cfg),
               IDependentChoiceFieldConfig cfg              => new DependentChoiceField(_fieldContext, cfg),
               IDependentMultiselectChoiceFieldConfig cfg   => new DependentMultiselectChoiceField(_fieldContext, cfg),
               IDependentSuggestingTextFieldConfig cfg      => new DependentSuggestingTextField(_fieldContext, cfg),
               IDependentMultiselectSuggestingTextFieldConfig cfg => new DependentMultiselectSuggestingTextField(_fieldContext, cfg),
               IIntegerFieldConfig cfg                      => new IntegerField(_fieldContext, cfg),
               ILocationFieldConfig cfg                     => new LocationField(_fieldContext, cfg),
               IMeasurementFieldConfig cfg when cfg.FieldType.Variant.IsHeightVariant()     => new HeightMeasurementField(_fieldContext, cfg),
               IMeasurementFieldConfig cfg when cfg.FieldType.Variant.IsWeightVariant()     => new WeightMeasurementField(_fieldContext, cfg),
               IMultiselectChoiceFieldConfig cfg            => new MultiselectChoiceField(_fieldContext, cfg),
               IMultiselectListItemChoiceFieldConfig cfg    => new MultiselectListItemChoiceField(_fieldContext, cfg),
               IMultiselectSuggestingTextFieldConfig cfg    => new MultiselectSuggestingTextField(_fieldContext, cfg),
               IMultiselectTextFieldConfig cfg              => new MultiselectTextField(_fieldContext, cfg),
               IPhotosFieldConfig cfg                       => new PhotosField(_fieldContext, cfg),
               IRealFieldConfig cfg                         => new RealField(_fieldContext, cfg),
               ISignatureFieldConfig cfg                    => new SignatureField(_fieldContext, cfg),
               ISimpleListItemChoiceFieldConfig cfg         => new ListItemChoiceField(_fieldContext, cfg),
               ISuggestingTextFieldConfig cfg               => new SuggestingTextField(_fieldContext, cfg),
               ITextFieldConfig cfg                         => new TextField(_fieldContext, cfg),
               ITimeFieldConfig cfg                         => new TimeField(_fieldContext, cfg),
               ITimestampFieldConfig cfg                    => new TimestampField(_fieldContext, cfg),
               IYearMonthFieldConfig cfg                    => new YearMonthField(_fieldContext, cfg),
               _                                            => throw new ArgumentOutOfRangeException(nameof(config), config, null)
             };
    }
  }
}

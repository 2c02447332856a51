/*
 * Turns configuration field specs into runtime field config objects. CreateConfig dispatches on
 * the spec's interface: composite specs become record or list configs, and primitive-producing
 * specs become compound result configs or one of many primitive configs. Record, list-item and
 * compound configs build their children by calling back into the dispatch methods for each child
 * spec, so a whole tree of specs is converted recursively. Primitive configs are filled in layers:
 * a shared step sets the common properties, and choice, suggesting-text, dependent and list-item
 * steps add their own on top. Field types are looked up by key, and code bindings become static or
 * per-locale depending on whether translations exist.
 */
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Field.Compound;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Title;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form;



public class FieldConfigFactory : IFieldConfigFactory
{
    /// <summary>
    /// Collaborators injected once and shared by every config this instance builds; labels,
    /// behaviours, filters, titles and entity workflows are all delegated to them rather than built
    /// here.
    /// </summary>
    private readonly ISpecService _specService;
    private readonly IFieldContext _fieldContext;
    private readonly IFieldBehaviourFactory _behaviourFactory;
    private readonly IValueSourceFactory _valueSourceFactory;
    private readonly IEntityWorkflowFactory _entityWorkflowFactory;
    private readonly IFormTitleFactory _formTitleFactory;

    public FieldConfigFactory(ISpecService specService, IFieldContext fieldContext, IFieldBehaviourFactory behaviourFactory, IValueSourceFactory valueSourceFactory, IFormTitleFactory formTitleFactory, IEntityWorkflowFactory entityWorkflowFactory)
    {
        _specService = specService;
        _fieldContext = fieldContext;
        _behaviourFactory = behaviourFactory;
        _valueSourceFactory = valueSourceFactory;
        _formTitleFactory = formTitleFactory;
        _entityWorkflowFactory = entityWorkflowFactory;
    }

    /// <summary>
    /// Top-level entry point and recursion target for child specs. A spec that is neither composite
    /// nor primitive-producing throws InvalidOperationException naming its runtime type, so new
    /// spec kinds must be added to one of these switches.
    /// </summary>
    public IFieldConfig CreateConfig(IFieldSpec spec) =>
        spec switch
        {
            ICompositeFieldSpec composite => CreateCompositeConfig(composite),
            IPrimitiveProducingFieldSpec producing => CreatePrimitiveProducingConfig(producing),
            _ => throw new InvalidOperationException($"Unexpected type of IFormFieldSpec, found={spec.GetType()}"),
        };
    
    /// <summary>
    /// Only records and lists are handled; any other composite spec throws.
    /// </summary>
    public ICompositeFieldConfig CreateCompositeConfig(ICompositeFieldSpec spec) =>
        spec switch
        {
            IRecordFieldSpec record => CreateRecordConfig(record),
            IListFieldSpec list => CreateListConfig(list),
            _ => throw new InvalidOperationException($"Unexpected type of IFormFieldSpec, found={spec.GetType()}")
        };

    /// <summary>
    /// The compound arm is tested before the primitive arm, so a spec implementing both interfaces
    /// is built as a compound result config.
    /// </summary>
    public IPrimitiveProducingFieldConfig CreatePrimitiveProducingConfig(IPrimitiveProducingFieldSpec spec) =>
        spec switch
        {
            ICompoundSearchResultSummaryFieldSpec compound => CreateCompoundResultFieldConfig(compound),
            IPrimitiveFieldSpec primitive => CreatePrimitiveConfig(primitive),
            _ => throw new InvalidOperationException($"Unexpected type of IFormFieldSpec, found={spec.GetType()}")
        };

    /// <summary>
    /// Maps each primitive spec interface to a fresh config of the matching class, paired with the
    /// field type of the matching interface. Switch arms are tried top to bottom and the first
    /// match wins, so if a spec implements more than one of these interfaces the earlier arm
    /// decides; for example dependent choice arms sit above the plain choice arms, and multiselect
    /// suggesting text above single suggesting text. GetFieldType casts the looked-up type, so a
    /// spec whose type key points at a field type of the wrong kind throws InvalidCastException
    /// here.
    /// </summary>
    private IPrimitiveProducingFieldConfig CreatePrimitiveConfig(IPrimitiveFieldSpec spec) =>
        spec switch
        {
            ITextFieldSpec textFieldSpec => PopulatePrimitiveConfig(new TextFieldConfig(), textFieldSpec, GetFieldType<ITextFieldTypeSpec>(textFieldSpec)),
            IRichTextFieldSpec richTextFieldSpec => PopulatePrimitiveConfig(new RichTextFieldConfig(), richTextFieldSpec, GetFieldType<IRichTextFieldTypeSpec>(richTextFieldSpec)),
            ITimeFieldSpec timeFieldSpec => PopulatePrimitiveConfig(new TimeFieldConfig(), timeFieldSpec, GetFieldType<ITimeFieldTypeSpec>(timeFieldSpec)),
            ITimestampFieldSpec timestampFieldSpec => PopulatePrimitiveConfig(new TimestampFieldConfig(), timestampFieldSpec, GetFieldType<ITimestampFieldTypeSpec>(timestampFieldSpec)),
            IIntegerFieldSpec integerFieldSpec => PopulatePrimitiveConfig(new IntegerFieldConfig(), integerFieldSpec, GetFieldType<IIntegerFieldTypeSpec>(integerFieldSpec)),
            IRealFieldSpec realFieldSpec => PopulatePrimitiveConfig(new RealFieldConfig(), realFieldSpec, GetFieldType<IRealFieldTypeSpec>(realFieldSpec)),
            IDateFieldSpec dateFieldSpec => PopulatePrimitiveConfig(new DateFieldConfig(), dateFieldSpec, GetFieldType<IDateFieldTypeSpec>(dateFieldSpec)),
            IDependentChoiceFieldSpec dependentChoiceFieldSpec => PopulateDependentChoiceConfig(new DependentChoiceFieldConfig(), dependentChoiceFieldSpec, GetFieldType<IDependentChoiceFieldTypeSpec>(dependentChoiceFieldSpec)),
            IDependentMultiselectChoiceFieldSpec dependentChoiceFieldSpec => PopulateDependentChoiceConfig(new DependentMultiselectChoiceFieldConfig(), dependentChoiceFieldSpec, GetFieldType<IDependentMultiselectChoiceFieldTypeSpec>(dependentChoiceFieldSpec)),
            IChoiceFieldSpec choiceFieldSpec => PopulateChoiceConfig(new ChoiceFieldConfig(), choiceFieldSpec, GetFieldType<ISimpleChoiceFieldTypeSpec>(choiceFieldSpec)),
            IMultiselectChoiceFieldSpec choiceFieldSpec => PopulateChoiceConfig(new MultiselectChoiceFieldConfig(), choiceFieldSpec, GetFieldType<IMultiselectChoiceFieldTypeSpec>(choiceFieldSpec)),
            IBooleanFieldSpec booleanFieldSpec => PopulatePrimitiveConfig(new BooleanFieldConfig(), booleanFieldSpec, GetFieldType<IBooleanFieldTypeSpec>(booleanFieldSpec)),
            ILocationFieldSpec locationFieldSpec => PopulatePrimitiveConfig(new LocationFieldConfig(), locationFieldSpec, GetFieldType<ILocationFieldTypeSpec>(locationFieldSpec)),
            IAddressFieldSpec addressFieldSpec => PopulatePrimitiveConfig(new AddressFieldConfig(), addressFieldSpec, GetFieldType<IAddressFieldTypeSpec>(addressFieldSpec)),
            ISignatureFieldSpec signatureFieldSpec => PopulatePrimitiveConfig(new SignatureFieldConfig(), signatureFieldSpec, GetFieldType<ISignatureFieldTypeSpec>(signatureFieldSpec)),
            IPhotosFieldSpec photosFieldSpec => PopulatePrimitiveConfig(new PhotosFieldConfig(), photosFieldSpec, GetFieldType<IPhotosFieldTypeSpec>(photosFieldSpec)),
            IYearMonthFieldSpec yearMonthFieldSpec => PopulatePrimitiveConfig(new YearMonthFieldConfig(), yearMonthFieldSpec, GetFieldType<IYearMonthFieldTypeSpec>(yearMonthFieldSpec)),
            IMultiselectTextFieldSpec multiselectTextFieldSpec => PopulatePrimitiveConfig(new MultiselectTextFieldConfig(), multiselectTextFieldSpec, GetFieldType<IMultiselectTextFieldTypeSpec>(multiselectTextFieldSpec)),
            IDependentMultiselectSuggestingTextFieldSpec dependentMultiselectSuggestingTextFieldSpec => PopulateDependentSuggestingTextConfig(new DependentMultiselectSuggestingTextFieldConfig(), dependentMultiselectSuggestingTextFieldSpec, GetFieldType<IDependentMultiselectSuggestingTextFieldTypeSpec>(dependentMultiselectSuggestingTextFieldSpec)),
            IDependentSuggestingTextFieldSpec dependentSuggestingTextFieldSpec => PopulateDependentSuggestingTextConfig(new DependentSuggestingTextFieldConfig(), dependentSuggestingTextFieldSpec, GetFieldType<IDependentSuggestingTextFieldTypeSpec>(dependentSuggestingTextFieldSpec)),
            IMultiselectSuggestingTextFieldSpec multiselectSuggestingTextFieldSpec => PopulateSuggestingTextConfig(new MultiselectSuggestingTextFieldConfig(), multiselectSuggestingTextFieldSpec, GetFieldType<IMultiselectSuggestingTextFieldTypeSpec>(multiselectSuggestingTextFieldSpec)),
            ISuggestingTextFieldSpec suggestingTextFieldSpec => PopulateSuggestingTextConfig(new SuggestingTextFieldConfig(), suggestingTextFieldSpec, GetFieldType<ISingleSuggestingTextFieldTypeSpec>(suggestingTextFieldSpec)),
            IMultiselectListItemChoiceFieldSpec multiselectListItemChoiceFieldSpec => PopulateListItemChoiceConfig(new MultiselectListItemChoiceFieldConfig(), multiselectListItemChoiceFieldSpec, GetFieldType<IMultiselectListItemChoiceFieldTypeSpec>(multiselectListItemChoiceFieldSpec)),
            IListItemChoiceFieldSpec listItemChoiceFieldSpec => PopulateListItemChoiceConfig(new SimpleListItemChoiceFieldConfig(), listItemChoiceFieldSpec, GetFieldType<ISimpleListItemChoiceFieldTypeSpec>(listItemChoiceFieldSpec)),
            IAgeFieldSpec ageFieldSpec => PopulatePrimitiveConfig(new AgeFieldConfig(), ageFieldSpec, GetFieldType<IAgeFieldTypeSpec>(ageFieldSpec)),
            IMeasurementFieldSpec measurementFieldSpec => PopulatePrimitiveConfig(new MeasurementFieldConfig(), measurementFieldSpec, GetFieldType<IMeasurementFieldTypeSpec>(measurementFieldSpec)),
            _ => throw new InvalidOperationException($"Unexpected type of IFormFieldSpec, found={spec.GetType()}")
        };


    /// <summary>
    /// Children are converted eagerly through CreateConfig and materialised with ToList. The title
    /// and subtitle producers are lambdas that capture the spec and only build a title when called
    /// with a record; a missing Summary passes null titles to the title factory.
    /// </summary>
    private RecordFieldConfig CreateRecordConfig(IRecordFieldSpec spec) => new RecordFieldConfig
    {
        Name = spec.Name,
        Label = CreateLabel(spec),
        
        DataBinding = spec.DataBinding,
        EntityBinding = spec.EntityBinding,
        
        ModeBehaviour = _behaviourFactory.CreateModeBehaviour(spec),
        CustomValidators = _behaviourFactory.CreateCustomFieldValidators(spec),
        EntityWorkflow = CreateEntityWorkflow(spec.MasterEntity),

        GroupingType = spec.GroupingType,
        ChildConfigs = spec.Fields.Select(CreateConfig).ToList(),
        MasterEntity = spec.MasterEntity,
        
        TitleProducer = record => _formTitleFactory.CreateFormTitle(spec.Summary?.Title, record),
        SubtitleProducer = record => _formTitleFactory.CreateFormTitle(spec.Summary?.Subtitle, record),
    };

    /// <summary>
    /// A list config does not hold its item configs directly; it holds ItemConfigFactory, which
    /// builds a new item config each time it is invoked with an item type. Each call also rebuilds
    /// the child configs and the entity workflow, so items never share those objects.
    /// </summary>
    private ListFieldConfig CreateListConfig(IListFieldSpec spec)
    {
        return new ListFieldConfig
        {
            Name = spec.Name,
            Label = CreateLabel(spec),
            ItemLabel = _fieldContext.CreateLabel(spec.ItemLabel, spec.ItemLabelTranslations),
            
            DataBinding = spec.DataBinding,
            EntityBinding = spec.EntityBinding,

            ModeBehaviour = _behaviourFactory.CreateModeBehaviour(spec),
            CustomValidators = _behaviourFactory.CreateCustomFieldValidators(spec),
            AtLeastOneListItemBehaviour = _behaviourFactory.CreateListAtLeastOneItemBehaviour(spec),

            ItemConfigFactory = itemType =>
                new ListItemFieldConfig
                {
                    Name = spec.Name + "_item",
                    ItemType = itemType,
                    Label = _fieldContext.CreateLabel(spec.ItemLabel, spec.ItemLabelTranslations),

                    DataBinding = spec.DataBinding.ToItemRecordBinding(),
                    EntityBinding = spec.EntityBinding?.ToItemRecordBinding(),

                    ModeBehaviour = _behaviourFactory.CreateListItemModeBehaviour(spec),
                    CustomValidators = _behaviourFactory.CreateCustomListItemValidators(spec),
                    EntityWorkflow = CreateEntityWorkflow(spec.MasterEntity),
                    ChildConfigs = spec.Fields.Select(CreateConfig).ToList(),
                    MasterEntity = spec.MasterEntity,
                    TitleProducer = listItem => _formTitleFactory.CreateFormTitle(spec.Summary?.ItemTitleSpec, listItem),
                    SubtitleProducer = listItem => _formTitleFactory.CreateFormTitle(spec.Summary?.ItemSubtitle, listItem),
                },
            
            MasterEntity = spec.MasterEntity,
            
            TitleProducer = CreateListTitle
        };
        
        // The node is cast with as, which yields null for any node that is not an IListField; the
        // title is initialised before being returned.
        IDynamicLabel CreateListTitle(INode list)
        {
            var title = new ListFormTitle();
            title.Init(list as IListField);
            return title;
        }
    }

    /// <summary>
    /// Only child specs that are primitive-producing are kept; OfType drops any other child spec
    /// without error. No data or entity binding is set on this config, and the calculation
    /// behaviour is built from the compound spec alone.
    /// </summary>
    private ICompoundResultFieldConfig CreateCompoundResultFieldConfig(ICompoundSearchResultSummaryFieldSpec spec)
    {
        return new CompoundResultFieldConfig
        {
            Name = spec.Name,
            Label = CreateLabel(spec),

            ModeBehaviour = _behaviourFactory.CreateModeBehaviour(spec),
            CustomValidators = _behaviourFactory.CreateCustomFieldValidators(spec),
            CalculatedValueBehaviour = _behaviourFactory.CreateCalculationBehaviour(spec),
            
            Display = spec.Display,
            ChildConfigs = spec.Fields.OfType<IPrimitiveProducingFieldSpec>().Select(CreatePrimitiveProducingConfig).ToList()
        };
    }

    /// <summary>
    /// Shared base step for every primitive config. It mutates the passed config and returns the
    /// same instance, which lets the switch arms and the more specific populate methods chain it in
    /// one expression. Validators and calculation behaviour receive both the field spec and the
    /// resolved type spec, so type-level settings can shape them.
    /// </summary>
    private TConfig PopulatePrimitiveConfig<TConfig, TFieldType, TBinding>(TConfig config, IPrimitiveFieldSpec<TBinding> fieldSpec, TFieldType typeSpec)
        where TConfig : PrimitiveFieldConfig<TFieldType, TBinding>
        where TFieldType : IFieldTypeSpec
        where TBinding : IBinding
    {
        config.Name = fieldSpec.Name;
        config.Label = CreateLabel(fieldSpec);
        config.DataBinding = fieldSpec.DataBinding;
        config.EntityBinding = fieldSpec.EntityBinding;

        config.ModeBehaviour = _behaviourFactory.CreateModeBehaviour(fieldSpec);
        config.CustomValidators = _behaviourFactory.CreateCustomFieldValidators(fieldSpec, typeSpec);

        config.CalculatedValueBehaviour = _behaviourFactory.CreateCalculationBehaviour(fieldSpec, typeSpec);

        // The resolved type spec is stored on the config so later consumers do not need to look it
        // up again.
        config.FieldType = typeSpec;

        config.WorkflowBinding = fieldSpec.WorkflowBinding;
        
        return config;
    }

    /// <summary>
    /// Runs the base step first, then adds a code binding built from the choice field type and its
    /// translations.
    /// </summary>
    private TConfig PopulateChoiceConfig<TConfig, TFieldType, TBinding>(TConfig config, IPrimitiveFieldSpec<TBinding> fieldSpec, TFieldType typeSpec)
        where TConfig : CodePrimitiveFieldConfig<TFieldType, TBinding, IChoiceFieldTypeCodeBinding>
        where TFieldType : IChoiceFieldTypeSpec
        where TBinding : IBinding
    {
        PopulatePrimitiveConfig(config, fieldSpec, typeSpec);

        config.DynamicCodeBinding = CreateCodeBinding(typeSpec);

        return config;
    }

    /// <summary>
    /// Same layering as the choice step, but the code binding is built through the suggesting-text
    /// overload.
    /// </summary>
    private TConfig PopulateSuggestingTextConfig<TConfig, TFieldType, TBinding>(TConfig config, IPrimitiveFieldSpec<TBinding> fieldSpec, TFieldType typeSpec)
        where TConfig : CodePrimitiveFieldConfig<TFieldType, TBinding, ISuggestingTextCodeFieldTypeBinding>
        where TFieldType : ISuggestingTextFieldTypeSpec
        where TBinding : IBinding
    {
        PopulatePrimitiveConfig(config, fieldSpec, typeSpec);

        config.DynamicCodeBinding = CreateCodeBinding(typeSpec);

        return config;
    }

    /// <summary>
    /// Builds on the choice step, so a dependent choice config gets every base and choice property
    /// before its filter. The filter receives the type's default CodeBinding, not the per-locale
    /// dynamic binding set just before.
    /// </summary>
    private TConfig PopulateDependentChoiceConfig<TConfig, TFieldType, TBinding>(TConfig config, IDependentFieldSpec<TBinding> fieldSpec, TFieldType typeSpec)
        where TConfig : DependentPrimitiveFieldConfig<TFieldType, TBinding, IChoiceFieldTypeCodeBinding>
        where TFieldType : IChoiceFieldTypeSpec
        where TBinding : IBinding
    {
        PopulateChoiceConfig(config, fieldSpec, typeSpec);

        config.DependentFilter = CreateChoiceFilter(fieldSpec, typeSpec.CodeBinding);

        return config;
    }

    /// <summary>
    /// Mirrors the dependent choice step on top of the suggesting-text step.
    /// </summary>
    private TConfig PopulateDependentSuggestingTextConfig<TConfig, TFieldType, TBinding>(TConfig config, IDependentFieldSpec<TBinding> fieldSpec, TFieldType typeSpec)
        where TConfig : DependentPrimitiveFieldConfig<TFieldType, TBinding, ISuggestingTextCodeFieldTypeBinding>
        where TFieldType : ISuggestingTextFieldTypeSpec
        where TBinding : IBinding
    {
        PopulateSuggestingTextConfig(config, fieldSpec, typeSpec);

        config.DependentFilter = CreateChoiceFilter(fieldSpec, typeSpec.CodeBinding);

        return config;
    }

    /// <summary>
    /// Adds the path to the source list and the per-item inclusion condition after the base step;
    /// no code binding is created for these fields.
    /// </summary>
    private TConfig PopulateListItemChoiceConfig<TConfig, TFieldType>(TConfig config, IListItemChoiceFieldSpec fieldSpec, TFieldType typeSpec)
        where TConfig : ListItemChoiceFieldConfig<TFieldType>
        where TFieldType : IFieldTypeSpec
    {
        PopulatePrimitiveConfig(config, fieldSpec, typeSpec);

        config.ListPath = fieldSpec.ListPath;
        config.IncludeItemCondition = fieldSpec.IncludeItemCondition;
        
        return config;
    }

    /// <summary>
    /// Labels for every field come from the field context, combining the default label with its
    /// translations.
    /// </summary>
    private IDynamicLabel CreateLabel(IFieldSpec fieldSpec) => _fieldContext.CreateLabel(fieldSpec.Label, fieldSpec.LabelTranslations);
    /// <summary>
    /// The master entity may be null; it is passed through to the workflow factory as is.
    /// </summary>
    private IInternalEntityWorkflow CreateEntityWorkflow(MasterEntity? masterEntity) => _entityWorkflowFactory.Create(masterEntity);
    /// <summary>
    /// Chooses the filter kind from FilteredBy: a null or empty value gives a DependsOnChoiceFilter
    /// built from the spec alone, and any other value gives a FilterByChoiceFilter that also
    /// receives the code binding.
    /// </summary>
    private IDependentChoiceFilter CreateChoiceFilter(IDependentFieldSpec dependentFieldSpec, ISharedCodeFieldTypeBinding codeBinding) => 
        string.IsNullOrEmpty(dependentFieldSpec.FilteredBy) ? 
            new DependsOnChoiceFilter(_valueSourceFactory, dependentFieldSpec) : 
            new FilterByChoiceFilter(_valueSourceFactory, dependentFieldSpec, codeBinding);
    
    /// <summary>
    /// Looks up the field type by the spec's type key in the available spec's FieldTypes and casts
    /// it to the requested interface; the cast throws InvalidCastException when the stored type is
    /// of another kind.
    /// </summary>
    private T GetFieldType<T>(IHasFieldType hasFieldType) where T : IFieldTypeSpec => (T)_specService.AvailableSpec.FieldTypes[hasFieldType.Type];

    /// <summary>
    /// Unpacks a choice field type into its default binding and translations and forwards them to
    /// the overload below.
    /// </summary>
    private IDynamicCodeBinding<IChoiceFieldTypeCodeBinding> CreateCodeBinding(IChoiceFieldTypeSpec fieldTypeSpec) => 
        CreateCodeBinding(fieldTypeSpec.CodeBinding, fieldTypeSpec.CodeBindingTranslations);
    
    /// <summary>
    /// Same unpacking for suggesting-text field types.
    /// </summary>
    private IDynamicCodeBinding<ISuggestingTextCodeFieldTypeBinding> CreateCodeBinding(ISuggestingTextFieldTypeSpec fieldTypeSpec) =>
        CreateCodeBinding(fieldTypeSpec.CodeBinding, fieldTypeSpec.CodeBindingTranslations);
    
    
    /// <summary>
    /// With no translations the result is a static binding that always yields the default.
    /// Otherwise each translation is converted and keyed by locale, and the dynamic binding holds
    /// the default, the map and the culture service. An empty but non-null collection still
    /// produces a dynamic binding with an empty map, and two translations with the same locale make
    /// ToDictionary throw ArgumentException.
    /// </summary>
    private IDynamicCodeBinding<IChoiceFieldTypeCodeBinding> CreateCodeBinding(IChoiceFieldTypeCodeBinding defaultCodeBinding, ICollection<TranslatedChoiceFieldTypeCodeBinding>? translations = null)
    {
        if (translations == null)
        {
            return new StaticCodeBinding<IChoiceFieldTypeCodeBinding>(defaultCodeBinding);
        }

        var map = translations
            .ToDictionary(x => x.Locale, FromTranslation);
        
        return new DynamicCodeBinding<IChoiceFieldTypeCodeBinding>(defaultCodeBinding, map, _fieldContext.CultureService);
    }
    
    /// <summary>
    /// Suggesting-text counterpart of the overload above, with the same null, empty and
    /// duplicate-locale behaviour.
    /// </summary>
    private IDynamicCodeBinding<ISuggestingTextCodeFieldTypeBinding> CreateCodeBinding(ISuggestingTextCodeFieldTypeBinding defaultCodeBinding, ICollection<TranslatedSuggestTextFieldTypeCodeBinding>? translations = null)
    {
        if (translations == null)
        {
            return new StaticCodeBinding<ISuggestingTextCodeFieldTypeBinding>(defaultCodeBinding);
        }

        var map = translations
            .ToDictionary(x => x.Locale, FromSuggestingTranslation);
        
        return new DynamicCodeBinding<ISuggestingTextCodeFieldTypeBinding>(defaultCodeBinding, map, _fieldContext.CultureService);
    }

    /// <summary>
    /// Copies the seven binding properties of a translation, including both display properties,
    /// into a new ChoiceFieldTypeCodeBinding.
    /// </summary>
    private IChoiceFieldTypeCodeBinding FromTranslation(TranslatedChoiceFieldTypeCodeBinding binding) => new ChoiceFieldTypeCodeBinding
    {
        Category = binding.Category, Default = binding.Default, Filter = binding.Filter, OrderBy = binding.OrderBy,
        PrimaryDisplay = binding.PrimaryDisplay, Restriction = binding.Restriction, SecondaryDisplay = binding.SecondaryDisplay
    };
    
    /// <summary>
    /// Copies six properties into a new SharedSuggestingTextCodeFieldTypeBinding; it carries Select
    /// instead of the display properties used for choices.
    /// </summary>
    private ISuggestingTextCodeFieldTypeBinding FromSuggestingTranslation(TranslatedSuggestTextFieldTypeCodeBinding binding) => new SharedSuggestingTextCodeFieldTypeBinding
    {
        Category = binding.Category, Default = binding.Default, Filter = binding.Filter, OrderBy = binding.OrderBy, Restriction = binding.Restriction, Select = binding.Select
    };
}

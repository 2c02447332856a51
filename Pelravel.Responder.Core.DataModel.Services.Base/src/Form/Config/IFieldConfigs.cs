/*
 * The contracts of the concrete field configs (FieldConfigs.cs, ChoiceFieldConfig.cs,
 * CompositeFieldConfig.cs and their siblings): each names the field type spec and bindings of its
 * config, so that FieldFactory can pick the field to build from the config's contract.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

/// <summary>
/// Age and measurement share IRangePrimitiveBinding, so only their field type spec tells the two
/// configs apart.
/// </summary>
public interface IAgeFieldConfig : IPrimitiveFieldConfig<IAgeFieldTypeSpec, IRangePrimitiveBinding>;

/// <summary>
/// From here to year-month each config pairs its own field type spec with ISimplePrimitiveBinding,
/// except comment and location, which carry ICommentPrimitiveBinding and ILocationPrimitiveBinding.
/// </summary>
public interface IBooleanFieldConfig : IPrimitiveFieldConfig<IBooleanFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ICommentFieldConfig : IPrimitiveFieldConfig<ICommentFieldTypeSpec, ICommentPrimitiveBinding>;

public interface IDateFieldConfig : IPrimitiveFieldConfig<IDateFieldTypeSpec, ISimplePrimitiveBinding>;

public interface IIntegerFieldConfig : IPrimitiveFieldConfig<IIntegerFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ILocationFieldConfig : IPrimitiveFieldConfig<ILocationFieldTypeSpec, ILocationPrimitiveBinding>;

public interface IMeasurementFieldConfig : IPrimitiveFieldConfig<IMeasurementFieldTypeSpec, IRangePrimitiveBinding>;

public interface IMultiselectTextFieldConfig : IPrimitiveFieldConfig<IMultiselectTextFieldTypeSpec, ISimplePrimitiveBinding>;

public interface IPhotosFieldConfig : IPrimitiveFieldConfig<IPhotosFieldTypeSpec, ISimplePrimitiveBinding>;

public interface IRealFieldConfig : IPrimitiveFieldConfig<IRealFieldTypeSpec, ISimplePrimitiveBinding>;

/// <summary>
/// Rich text uses the same simple binding as text, so only the field type spec separates the two
/// configs.
/// </summary>
public interface IRichTextFieldConfig : IPrimitiveFieldConfig<IRichTextFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ISignatureFieldConfig : IPrimitiveFieldConfig<ISignatureFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ITextFieldConfig : IPrimitiveFieldConfig<ITextFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ITimeFieldConfig : IPrimitiveFieldConfig<ITimeFieldTypeSpec, ISimplePrimitiveBinding>;

public interface ITimestampFieldConfig : IPrimitiveFieldConfig<ITimestampFieldTypeSpec, ISimplePrimitiveBinding>;

public interface IYearMonthFieldConfig : IPrimitiveFieldConfig<IYearMonthFieldTypeSpec, ISimplePrimitiveBinding>;

/// <summary>
/// Code configs add a third type argument, the code binding: choice kinds pair
/// IChoiceFieldTypeCodeBinding with IChoicePrimitiveBinding, and suggesting-text kinds pair
/// ISuggestingTextCodeFieldTypeBinding with the simple binding.
/// </summary>
public interface IChoiceFieldConfig
    : ICodePrimitiveFieldConfig<ISimpleChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>;

public interface IMultiselectChoiceFieldConfig
    : ICodePrimitiveFieldConfig<IMultiselectChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>;

/// <summary>
/// The single suggesting-text config takes ISingleSuggestingTextFieldTypeSpec, the type that the
/// dependent suggesting-text type spec derives from.
/// </summary>
public interface ISuggestingTextFieldConfig
    : ICodePrimitiveFieldConfig<ISingleSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>;

public interface IMultiselectSuggestingTextFieldConfig
    : ICodePrimitiveFieldConfig<IMultiselectSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>;

/// <summary>
/// Each dependent config repeats the binding and code binding of its plain counterpart but goes
/// through IDependentPrimitiveFieldConfig, which adds DependentFilter, and takes a dependent field
/// type spec that derives from the plain one.
/// </summary>
public interface IDependentChoiceFieldConfig
    : IDependentPrimitiveFieldConfig<IDependentChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>;

public interface IDependentMultiselectChoiceFieldConfig
    : IDependentPrimitiveFieldConfig<IDependentMultiselectChoiceFieldTypeSpec, IChoicePrimitiveBinding, IChoiceFieldTypeCodeBinding>;

public interface IDependentSuggestingTextFieldConfig
    : IDependentPrimitiveFieldConfig<IDependentSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>;

public interface IDependentMultiselectSuggestingTextFieldConfig
    : IDependentPrimitiveFieldConfig<IDependentMultiselectSuggestingTextFieldTypeSpec, ISimplePrimitiveBinding, ISuggestingTextCodeFieldTypeBinding>;

/// <summary>
/// List-item choice configs take only a field type spec, and the multiselect type spec derives from
/// the simple one.
/// </summary>
public interface ISimpleListItemChoiceFieldConfig : IListItemChoiceFieldConfig<ISimpleListItemChoiceFieldTypeSpec>;

public interface IMultiselectListItemChoiceFieldConfig : IListItemChoiceFieldConfig<IMultiselectListItemChoiceFieldTypeSpec>;

/// <summary>
/// The config of one item of a list field (ListItemFieldConfig), made by IListFieldConfig.CreateItemConfig.
/// </summary>
public interface IListItemFieldConfig : IRecordCompositeFieldConfig;

/*
 * The primitive field specs by value kind, shared by form, search-result and summary fields. Each
 * names the binding its fields carry; the field type itself is looked up by the spec's Type name.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive
{
    /// <summary>
    /// Joins the non-generic primitive spec with a data-and-entity binding of type TBinding, and
    /// the out modifier lets a spec with a narrower binding stand where a broader IBinding spec is
    /// expected.
    /// </summary>
    public interface IPrimitiveFieldSpec<out TBinding> : IPrimitiveFieldSpec, IDataAndEntityBoundItem<TBinding>
        where TBinding : IBinding
    {
    }

    /// <summary>
    /// A dependent spec is still a primitive spec with the same binding, so code taking
    /// IPrimitiveFieldSpec&lt;T&gt; also accepts dependent fields.
    /// </summary>
    public interface IDependentFieldSpec<out TBinding> : IDependentFieldSpec, IPrimitiveFieldSpec<TBinding>
        where TBinding : IBinding
    {
    }

    /// <summary>
    /// Fixes the binding to ISimplePrimitiveBinding, and each interface below deriving from it only
    /// tags a value kind and adds no members.
    /// </summary>
    public interface ISimplePrimitiveFieldSpec : IPrimitiveFieldSpec<ISimplePrimitiveBinding>
    {
    }

    public interface ITextFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IRichTextFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IMultiselectTextFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface ISuggestingTextFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IMultiselectSuggestingTextFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    /// <summary>
    /// The dependent suggesting-text specs also carry the simple binding, but they are declared
    /// through IDependentFieldSpec rather than ISimplePrimitiveFieldSpec.
    /// </summary>
    public interface IDependentSuggestingTextFieldSpec : IDependentFieldSpec<ISimplePrimitiveBinding>
    {
    }

    public interface IDependentMultiselectSuggestingTextFieldSpec : IDependentFieldSpec<ISimplePrimitiveBinding>
    {
    }

    public interface IIntegerFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IRealFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IBooleanFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IDateFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface ITimeFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface ITimestampFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IYearMonthFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface ISignatureFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    public interface IPhotosFieldSpec : ISimplePrimitiveFieldSpec
    {
    }

    /// <summary>
    /// Derives from IListItemChoiceFieldSpec, so a multiselect list-item choice is usable wherever
    /// a single list-item choice spec is expected.
    /// </summary>
    public interface IMultiselectListItemChoiceFieldSpec : IListItemChoiceFieldSpec
    {
    }

    /// <summary>
    /// Choice specs carry IChoicePrimitiveBinding instead of the simple binding, and the dependent
    /// choice specs reach it through IDependentFieldSpec.
    /// </summary>
    public interface IChoiceFieldSpec : IPrimitiveFieldSpec<IChoicePrimitiveBinding>
    {
    }

    public interface IMultiselectChoiceFieldSpec : IPrimitiveFieldSpec<IChoicePrimitiveBinding>
    {
    }

    public interface IDependentChoiceFieldSpec : IDependentFieldSpec<IChoicePrimitiveBinding>
    {
    }

    public interface IDependentMultiselectChoiceFieldSpec : IDependentFieldSpec<IChoicePrimitiveBinding>
    {
    }

    /// <summary>
    /// Age and measurement share IRangePrimitiveBinding, while address and location each have a
    /// binding of their own.
    /// </summary>
    public interface IAgeFieldSpec : IPrimitiveFieldSpec<IRangePrimitiveBinding>
    {
    }

    public interface IMeasurementFieldSpec : IPrimitiveFieldSpec<IRangePrimitiveBinding>
    {
    }

    public interface IAddressFieldSpec : IPrimitiveFieldSpec<IAddressPrimitiveBinding>
    {
    }

    public interface ILocationFieldSpec : IPrimitiveFieldSpec<ILocationPrimitiveBinding>
    {
    }
}

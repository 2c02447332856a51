/*
 * The field type specs that add nothing of their own to the ones they join: choice and
 * suggesting-text types draw their codes from a code table through a code binding, the dependent
 * types narrow those codes by another field's value, and the remaining types carry only the common
 * name, copyable flag and type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface IChoiceFieldTypeSpec : ICodeFieldTypeSpec,
        ICodeBindingTypeSpec<IChoiceFieldTypeCodeBinding, TranslatedChoiceFieldTypeCodeBinding>
    {
    }

    public interface ISuggestingTextFieldTypeSpec : ICodeFieldTypeSpec, ISharedTextFieldTypeSpec,
        ICodeBindingTypeSpec<ISuggestingTextCodeFieldTypeBinding, TranslatedSuggestTextFieldTypeCodeBinding>
    {
    }

    public interface IDependentChoiceFieldTypeSpec : ISimpleChoiceFieldTypeSpec
    {
    }

    public interface IDependentMultiselectChoiceFieldTypeSpec : IMultiselectChoiceFieldTypeSpec
    {
    }

    public interface IDependentSuggestingTextFieldTypeSpec : ISingleSuggestingTextFieldTypeSpec
    {
    }

    public interface IDependentMultiselectSuggestingTextFieldTypeSpec : IMultiselectSuggestingTextFieldTypeSpec
    {
    }

    public interface IMultiselectTextFieldTypeSpec : IFieldTypeSpec, ISharedTextFieldTypeSpec
    {
        string Default { get; }
    }

    public interface ICommentFieldTypeSpec : IFieldTypeSpec
    {
    }

    public interface IRichTextFieldTypeSpec : IFieldTypeSpec
    {
    }

    public interface ILocationFieldTypeSpec : IFieldTypeSpec
    {
    }

    public interface ISimpleListItemChoiceFieldTypeSpec : IFieldTypeSpec
    {
    }

    public interface IMultiselectListItemChoiceFieldTypeSpec : ISimpleListItemChoiceFieldTypeSpec
    {
    }
}

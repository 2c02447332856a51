/*
 * Single-value suggesting-text spec with the same bases as the multiselect variant, but with one
 * Default string instead of a collection.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes
{
    public interface
        ISingleSuggestingTextFieldTypeSpec : ISuggestingTextFieldTypeSpec,
            ICodeBindingTypeSpec<ISuggestingTextCodeFieldTypeBinding, TranslatedSuggestTextFieldTypeCodeBinding>,
            ISharedTextFieldTypeSpec
    {
        string Default { get; }
    }
}

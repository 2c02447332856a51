/*
 * Multiselect suggesting-text spec that adds the text rules of ISharedTextFieldTypeSpec and a
 * suggesting-text code binding. Defaults holds several values, where the single variant has one
 * string.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface
    IMultiselectSuggestingTextFieldTypeSpec : ISuggestingTextFieldTypeSpec,
        ICodeBindingTypeSpec<ISuggestingTextCodeFieldTypeBinding, TranslatedSuggestTextFieldTypeCodeBinding>,
        ISharedTextFieldTypeSpec
{
    ICollection<string> Defaults { get; }
}

/*
 * Multiselect choice spec that combines choice behaviour with a code binding and its translated
 * form. Unlike the single-choice spec, its Defaults is a collection of values rather than one
 * string.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface
    IMultiselectChoiceFieldTypeSpec : IChoiceFieldTypeSpec,
        ICodeBindingTypeSpec<IChoiceFieldTypeCodeBinding, TranslatedChoiceFieldTypeCodeBinding>
{
    ICollection<string> Defaults { get; }
}

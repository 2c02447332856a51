/*
 * Single-choice spec that shares its code binding types with the multiselect choice spec but has
 * one Default string.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface
    ISimpleChoiceFieldTypeSpec : IChoiceFieldTypeSpec,
        ICodeBindingTypeSpec<IChoiceFieldTypeCodeBinding, TranslatedChoiceFieldTypeCodeBinding>
{
    string Default { get; }
}

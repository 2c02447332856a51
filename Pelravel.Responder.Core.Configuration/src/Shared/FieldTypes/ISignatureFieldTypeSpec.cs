/*
 * Signature field spec with a prompt label and optional translations of that label.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

public interface ISignatureFieldTypeSpec : IFieldTypeSpec
{
    string PromptLabel { get; }
    ICollection<Translation>? PromptLabelTranslations { get; }
}

/*
 * Common field spec members: conditional modes, validation rules, label translations and a default
 * mode, added to the Name and Label of IIdentifiableSpec.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field
{
    public interface IFieldSpec : IIdentifiableSpec
    {
        ICollection<DynamicFormModeConditionSpec> DynamicMode { get; }

        ICollection<ValidationRule> Validation { get; }

        /// <summary>
        /// Only the translations are nullable; the mode and validation collections are not.
        /// </summary>
        ICollection<Translation>? LabelTranslations { get; }

        BlockingFormMode DefaultMode { get; }
    }
}

/*
 * Declares the base of every field spec: identity from IIdentifiableSpec, plus dynamic modes,
 * validation rules and label translations, each a collection that may be null.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field;

public interface IFieldSpec : IIdentifiableSpec
{
	ICollection<DynamicFormModeConditionSpec>? DynamicMode { get; }

	ICollection<ValidationRule>? Validation { get; }

	ICollection<Translation>? LabelTranslations { get; }

	/// <summary>
	/// DefaultMode is the only member of this interface not declared nullable.
	/// </summary>
	BlockingFormMode DefaultMode { get; }
}

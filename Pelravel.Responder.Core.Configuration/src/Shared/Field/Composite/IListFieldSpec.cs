/*
 * Declares a list field: a composite bound through IListBinding. Its item label, summary, default
 * and dynamic item modes, and item validation parallel the field-level members in IFieldSpec.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;

using JetBrains.Annotations;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;

/// <summary>
/// A composite field which represents a 1:n relation to its child fields, bound to
/// a list or array.
/// </summary>
public interface IListFieldSpec : ICompositeFieldSpec, IDataAndEntityBoundItem<IListBinding>
{
	string ItemLabel { get; }

	/// <summary>
	/// CanBeNull marks ItemLabelTranslations, and Summary below, as possibly null for JetBrains
	/// analysis even though neither type carries a question mark, so callers should check them.
	/// </summary>
	[CanBeNull]
	ICollection<Translation> ItemLabelTranslations { get; }

	[CanBeNull]
	IListFieldSummary Summary { get; }

	/// <summary>
	/// DefaultItemMode, like IFieldSpec's DefaultMode, is the one item member with no null marking.
	/// </summary>
	BlockingListItemMode DefaultItemMode { get; }

	[CanBeNull]
	ICollection<DynamicListItemModeConditionSpec>? DynamicItemMode { get; }

	[CanBeNull]
	ICollection<ValidationRule>? ItemValidation { get; }
}

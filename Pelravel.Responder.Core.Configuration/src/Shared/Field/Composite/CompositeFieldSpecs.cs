/*
 * Field specs that contain other fields: a composite holds child IFieldSpec items, which can
 * themselves be composites, and the record and list forms add data and entity bindings, grouping,
 * summaries, and per-item modes and validation.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite
{
    public interface ICompositeFieldSpec : IFieldSpec, IHasEntity
    {
        /// <summary>
        /// A read-only view, so consumers can walk the children but cannot add or remove them
        /// through this interface.
        /// </summary>
        IReadOnlyCollection<IFieldSpec> Fields { get; }
    }

    public interface IRecordFieldSpec : ICompositeFieldSpec,
        IDataAndEntityBoundItem<IRecordBinding>
    {
        GroupingType GroupingType { get; }

        /// <summary>
        /// The new modifier hides an inherited Summary member, so reading Summary through
        /// IRecordFieldSpec yields the record-specific summary type.
        /// </summary>
        new IRecordFieldSummary? Summary { get; }
    }

    public interface IListFieldSpec : ICompositeFieldSpec,
        IDataAndEntityBoundItem<IListBinding>
    {
        string? ItemLabel { get; }
        ICollection<Translation>? ItemLabelTranslations { get; }
        IListFieldSummary? Summary { get; }
        /// <summary>
        /// Per-item counterparts of the field-level members of IFieldSpec: a default mode,
        /// conditional modes and item validation rules.
        /// </summary>
        BlockingListItemMode DefaultItemMode { get; }
        ICollection<DynamicListItemModeConditionSpec> DynamicItemMode { get; }
        ICollection<ValidationRule> ItemValidation { get; }
    }
}

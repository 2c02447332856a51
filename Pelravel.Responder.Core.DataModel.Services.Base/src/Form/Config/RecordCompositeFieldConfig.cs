/*
 * Mutable settings bag extending CompositeFieldConfig with two record bindings, child field
 * configs and internal child fields, an entity workflow and a list item type, each optional and
 * null until assigned.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config {
    public class RecordCompositeFieldConfig : CompositeFieldConfig, IRecordCompositeFieldConfig {
        public IRecordBinding? DataBinding { get; set; }
        public IRecordBinding? EntityBinding { get; set; }
        public IEnumerable<IFieldConfig>? ChildConfigs { get; set; }
        public IEnumerable<Field.IInternalField>? ChildFields { get; set; }

        public Entity.IInternalEntityWorkflow? EntityWorkflow { get; set; }
        public Services.Form.Field.IListFieldItemType? ItemType { get; set; }
    }
}

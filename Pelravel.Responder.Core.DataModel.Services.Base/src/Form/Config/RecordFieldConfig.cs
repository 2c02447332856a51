/*
 * Extends the record composite field configuration with a grouping type and an optional master
 * entity, both freely settable.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config {
    public class RecordFieldConfig : RecordCompositeFieldConfig, IRecordFieldConfig {
        public GroupingType GroupingType { get; set; }

        /// <summary>
        /// Nullable, so a record field may have no master entity.
        /// </summary>
        public MasterEntity? MasterEntity { get; set; }
    }
}

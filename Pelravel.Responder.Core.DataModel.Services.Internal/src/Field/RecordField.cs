/*
 * Implements a composite record field that groups child fields and can stand for a master entity.
 * The constructor copies the entity and grouping settings from the config and builds title and
 * subtitle labels bound to this field. GetEntityData serializes the record under the root lock
 * into a new JSON object and wraps it as EntityData, choosing the identifier by whether an RMS
 * entity is contained. Dispose releases both labels before the base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Grouping;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class RecordField :
    BaseRecordCompositeField,
    IRecordField
{
    public RecordField(
        IFieldContext context,
        IRecordFieldConfig fieldConfig) :
        base(context.LoggerFactory.CreateLogger<RecordField>(), context, fieldConfig,
            DataModel.Services.Base.Form.ValueSource.DataType.Record)
    {
        MasterEntity = fieldConfig.MasterEntity;
        GroupingType = fieldConfig.GroupingType;
        // The labels receive this instance; MasterEntity and GroupingType are assigned first, so
        // both are set when the labels are built.
        Title = fieldConfig.GetTitle(this);
        Subtitle = fieldConfig.GetSubtitle(this);
    }

    public IDynamicLabel Title { get; }

    public IDynamicLabel Subtitle { get; }

    public MasterEntity? MasterEntity { get; }

    public GroupingType GroupingType { get; }

    /// <summary>
    /// Runs ResetToDefaultValue inside Edit rather than directly, so the reset goes through the
    /// base's edit path.
    /// </summary>
    public void ResetToDefault()
    {
        Edit(ResetToDefaultValue);
    }

    public override IEntityData? GetEntityData()
    {
        // Holding RootLock keeps the serialized JSON and the identifier choice consistent with
        // each other.
        lock (RootLock)
        {
            if (MasterEntity.HasValue)
            {
                // A fresh object receives the record's entity binding output, so nothing else in
                // the tree is written.
                Newtonsoft.Json.Linq.JToken json = new Newtonsoft.Json.Linq.JObject();
                base.SaveValue(json, BindingType.Entity);
                bool containsRmsEntity = ContainsRmsEntity();
                // Uses MasterIndexId when an RMS entity is contained and ID otherwise; the flag is
                // also passed on so the receiver knows which was used.
                return new EntityData(containsRmsEntity ? MasterIndexId : ID, MasterEntity.Value, containsRmsEntity, json, false);
            }
            return null;
        }
    }

    public override MasterEntity? GetMasterEntity()
    {
        return MasterEntity;
    }

    /// <summary>
    /// Labels are disposed before the base, each guarded with a null check.
    /// </summary>
    public override void Dispose()
    {
        Title?.Dispose();
        Subtitle?.Dispose();
        base.Dispose();
    }
}

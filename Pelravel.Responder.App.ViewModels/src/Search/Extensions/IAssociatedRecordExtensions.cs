/*
 * Turns a search hit into entity data by mapping its record type to a master entity; hits whose
 * type has no mapping yield null instead of throwing.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.ViewModels.Search.Extensions;

public static class IAssociatedRecordExtensions
{
    public static IEntityData? ToEntityData(this IAssociatedRecord associatedRecord)
    {
        var entity = associatedRecord.GetMasterEntity();
        // Only the document id and mapped entity vary; the remaining constructor arguments are the
        // same constants for every hit.
        return entity == null
            ? null
            : new EntityData(associatedRecord.DocumentId, entity.Value, true, null, false, null);
    }

    public static MasterEntity? GetMasterEntity(this IAssociatedRecord associatedRecord)
    {
        // Any record type outside these four falls to the default arm and returns null, which
        // ToEntityData passes straight on.
        return associatedRecord.Type switch
        {
            RecordType.Person => MasterEntity.Person,
            RecordType.Vehicle => MasterEntity.Vehicle,
            RecordType.Organization => MasterEntity.Organization,
            RecordType.Property => MasterEntity.Property,
            _ => null
        };
    }
}

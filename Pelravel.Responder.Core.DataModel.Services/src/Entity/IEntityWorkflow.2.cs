/*
 * IEntitySource yields entity data and its master entity type; IEntityWorkflow exposes a field's
 * entity search and optional victim receipt workflow.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IEntitySource
{
    IEntityData? GetEntityData();
    MasterEntity? GetMasterEntity();
}

public interface IEntityWorkflow
{
    IEntitySearch Search { get; }
    IVictimReceiptWorkflow? VictimReceipt { get; }
}

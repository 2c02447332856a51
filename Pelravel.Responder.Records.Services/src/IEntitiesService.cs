using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using DynamicData;

namespace Pelravel.Responder.Records.Services;

/// <summary>
/// This will provide the available masterEntities and forms that can be sent with them
/// </summary>
public interface IEntitiesService
{
    ICollection<EntityInfo> GetAvailableEntities(MasterEntity masterEntity);
    IObservable<IChangeSet<FormWithEntityInfo, string>> ConnectToEntityChanges(MasterEntity entity);
}

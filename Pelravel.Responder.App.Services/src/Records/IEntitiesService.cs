/*
 * Lists the entity kinds available for a master entity, and streams forms carrying that entity as
 * a change set keyed by string.
 */
using DynamicData;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Records;
public interface IEntitiesService
{
    ICollection<EntityInfo> GetAvailableEntities(MasterEntity masterEntity);
    IObservable<IChangeSet<FormWithEntityInfo, string>> ConnectToEntityChanges(MasterEntity entity);
}

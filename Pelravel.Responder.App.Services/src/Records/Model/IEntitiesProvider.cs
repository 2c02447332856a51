/*
 * Two lookup maps of entity info: one keyed by form name, one keyed by master entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Records.Model;
public interface IEntitiesProvider
{
    public IReadOnlyDictionary<string, ICollection<EntityInfo>> FormNameToEntityMap { get; }
    public IReadOnlyDictionary<MasterEntity, ICollection<EntityInfo>> AvailableEntitiesMap { get; }
}

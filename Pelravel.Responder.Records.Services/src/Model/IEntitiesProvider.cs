/*
 * Exposes two read-only lookups of entity info, one keyed by form name and one keyed by master
 * entity.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Records.Services.Model;

public interface IEntitiesProvider
{
    IReadOnlyDictionary<string, ICollection<EntityInfo>> FormNameToEntityMap { get; }
    IReadOnlyDictionary<MasterEntity, ICollection<EntityInfo>> AvailableEntitiesMap { get; }
}

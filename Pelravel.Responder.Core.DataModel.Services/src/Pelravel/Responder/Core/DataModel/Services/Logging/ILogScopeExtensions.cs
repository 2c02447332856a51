/*
 * Adds four properties that identify an entity to a log scope in one chained call. It returns
 * whatever the last AddProperty returns, so callers can keep chaining.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.DataModel.Services.Logging;

public static class ILogScopeExtensions
{
    /// <summary>
    /// Adds the following properties to the log scope based on a reference to an entity:
    /// - EntityId
    /// - EntityItemId
    /// - EntityType
    /// - EntityIsRmsData
    /// </summary>
    public static ILogScope Entity(this ILogScope scope, IEntityData? entity)
    {
        // A null entity still adds all four properties, each with a null value, because the
        // null-conditional operator yields null instead of skipping the call.
        return scope
            .AddProperty("entityId", entity?.Id)
            .AddProperty("entityItemId", entity?.ItemId)
            .AddProperty("entityType", entity?.MasterEntity)
            .AddProperty("entityIsRmsData", entity?.IsRmsData);
    }
}

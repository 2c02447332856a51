using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

/// <summary>
/// Represents a collection of entity sources that all contain the same master entity data.
/// </summary>
public interface IEntitySourceCollection
{
    /// <summary>
    /// Gets a value indicating the master entity of all underlying data sources.
    /// </summary>
    MasterEntity? GetMasterEntity();

    /// <summary>
    /// Gets the sources for the contained entity data.
    /// </summary>
    IReadOnlyList<IEntitySource> GetEntitySources();
}

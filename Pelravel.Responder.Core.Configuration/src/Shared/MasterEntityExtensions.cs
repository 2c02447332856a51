namespace Pelravel.Responder.Core.Configuration.Models.Shared;

/// <summary>
/// Provides useful extension methods surrounding the <see cref="MasterEntity"/> enumeration.
/// </summary>
public static class MasterEntityExtensions
{
    /// <summary>
    /// Determines if this <see cref="MasterEntity"/> corresponds to a master index entity.
    /// </summary>
    public static bool IsMasterIndexEntity(this MasterEntity? entity)
    {
        return entity.HasValue && entity.Value.IsMasterIndexEntity();
    }

    /// <summary>
    /// Determines if this <see cref="MasterEntity"/> corresponds to a master index entity.
    /// </summary>
    public static bool IsMasterIndexEntity(this MasterEntity entity)
    {
        return entity != MasterEntity.Incident && entity != MasterEntity.Narrative && entity != MasterEntity.Note;
    }
}

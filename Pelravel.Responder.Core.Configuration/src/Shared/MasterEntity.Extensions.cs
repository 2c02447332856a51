/*
 * Classifies each kind of entity a form can capture (the enum stands in MasterEntity.cs) as in
 * or out of the master index. The nullable overload treats null as not indexed and otherwise
 * defers to the plain one.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public static class MasterEntityExtensions
{
    public static bool IsMasterIndexEntity(this MasterEntity? entity)
    {
        return entity is not null && IsMasterIndexEntity(entity.Value);
    }

    /// <summary>
    /// Return true if the <see cref="MasterEntity" /> is part of the master index.
    /// </summary>
    /// <returns>True if the entity is part of the master index.</returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static bool IsMasterIndexEntity(this MasterEntity entity)
    {
        // Person, Vehicle, Organization, Property and Location are indexed, while Incident,
        // Narrative and Note are not. A new enum member must be added to one group, or calls with
        // it throw.
        switch (entity)
        {
            case MasterEntity.Person:
            case MasterEntity.Vehicle:
            case MasterEntity.Organization:
            case MasterEntity.Property:
            case MasterEntity.Location:
                return true;
            case MasterEntity.Incident:
            case MasterEntity.Narrative:
            case MasterEntity.Note:
                return false;
            default: throw new ArgumentOutOfRangeException(nameof(entity), entity, "Unexpected master entity");
        }
    }
}

/*
 * Maps master entity kinds to category tests and localized labels. The extension block lifts each
 * test to a nullable MasterEntity. There null answers false or gives the unknown label, and any
 * other value defers to the non-nullable methods below.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public static class MasterEntityExtensions
{
    /// <summary>
    /// Members in this block apply to MasterEntity? values, so callers need no null check before
    /// asking.
    /// </summary>
    extension(MasterEntity? masterEntity)
    {
        public bool IsRmsEntity()
        {
            return masterEntity.HasValue && masterEntity.Value.IsRmsEntity();
        }

        public bool IsVictimEntity()
        {
            return masterEntity.HasValue && masterEntity.Value.IsVictimEntity();
        }

        public bool IsRichTextEntity()
        {
            // Matches the narrative and note kinds, which the label switches below do not list, so
            // these kinds get the unknown label.
            return masterEntity is MasterEntity.Narrative or MasterEntity.Note;
        }

        public string ToLabel()
        {
            return masterEntity.HasValue ? masterEntity.Value.ToLabel() : Resources.DataModel_EntityUnknown;
        }
    }

    public static bool IsRmsEntity(this MasterEntity masterEntity)
    {
        // Incident is left out, so among the labelled kinds it is the only one that is not an RMS
        // entity.
        return masterEntity is MasterEntity.Person or MasterEntity.Vehicle or MasterEntity.Organization or MasterEntity.Property;
    }

    public static bool IsVictimEntity(this MasterEntity masterEntity)
    {
        return masterEntity is MasterEntity.Person or MasterEntity.Organization;
    }

    public static string ToLabel(this MasterEntity masterEntity)
    {
        // Unlisted values, including the report kinds, fall to the unknown label instead of
        // throwing.
        return masterEntity switch
        {
            MasterEntity.Person => Resources.DataModel_EntityPerson,
            MasterEntity.Vehicle => Resources.DataModel_EntityVehicle,
            MasterEntity.Incident => Resources.DataModel_EntityIncident,
            MasterEntity.Organization => Resources.DataModel_EntityOrganization,
            MasterEntity.Property => Resources.DataModel_EntityProperty,
            _ => Resources.DataModel_EntityUnknown
        };
    }

    public static string ToSingleSuffixLabel(this MasterEntity masterEntity)
    {
        // Uses the same mapping as ToLabel but with the single-item label resources, and the
        // fallback shares the unknown label.
        return masterEntity switch
        {
            MasterEntity.Person => Resources.DataModel_EntityPersonSingle,
            MasterEntity.Vehicle => Resources.DataModel_EntityVehicleSingle,
            MasterEntity.Organization => Resources.DataModel_EntityOrganizationSingle,
            MasterEntity.Incident => Resources.DataModel_EntityIncidentSingle,
            MasterEntity.Property => Resources.DataModel_EntityPropertySingle,
            _ => Resources.DataModel_EntityUnknown
        };
    }
}

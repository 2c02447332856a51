/*
 * Classifies MasterEntity values and maps them to localized labels from Resources. Every nullable
 * overload treats null as the negative case, returning false or the unknown-entity label, and
 * otherwise defers to its non-nullable overload. The classification rules therefore live in one
 * place.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity
{
    public static class MasterEntityExtensions
    {
        public static bool IsRmsEntity(this MasterEntity? masterEntity)
        {
            return masterEntity.HasValue && masterEntity.Value.IsRmsEntity();
        }
        
        public static bool IsRmsEntity(this MasterEntity masterEntity)
        {
            // Only Person and Vehicle count as RMS entities. Organization, Incident, Property and
            // every other value return false.
            return masterEntity switch
            {
                MasterEntity.Person => true,
                MasterEntity.Vehicle => true,
                _ => false
            };
        }

        public static bool IsVictimEntity(this MasterEntity? masterEntity)
        {
            return masterEntity.HasValue && masterEntity.Value.IsVictimEntity();
        }
        
        public static bool IsVictimEntity(this MasterEntity masterEntity)
        {
            // Victim entities are Person and Organization. Vehicle is RMS but not a victim, while
            // Person is both.
            return masterEntity switch
            {
                MasterEntity.Person => true,
                MasterEntity.Organization => true,
                _ => false
            };
        }
        
        public static string ToLabel(this MasterEntity? masterEntity)
        {
            if (!masterEntity.HasValue)
            {
                return Resources.DataModel_EntityUnknown;
            }

            return masterEntity.Value.ToLabel();
        }

        public static string ToLabel(this MasterEntity masterEntity)
        {
            // Any value without a case, including ones cast from undeclared numbers, falls through
            // to the unknown-entity label.
            return masterEntity switch
            {
                MasterEntity.Person => Resources.DataModel_EntityPerson,
                MasterEntity.Organization => Resources.DataModel_EntityOrganization,
                MasterEntity.Vehicle => Resources.DataModel_EntityVehicle,
                MasterEntity.Incident => Resources.DataModel_EntityIncident,
                MasterEntity.Property => Resources.DataModel_EntityProperty,
                _ => Resources.DataModel_EntityUnknown
            };
        }
        
        /// <summary>
        /// This uses the Single resource variants, but its fallback is the same
        /// DataModel_EntityUnknown that ToLabel uses. It has no nullable overload, so a
        /// MasterEntity? must be unwrapped first.
        /// </summary>
        public static string ToSingleSuffixLabel(this MasterEntity masterEntity)
        {
            return masterEntity switch
            {
                MasterEntity.Person => Resources.DataModel_EntityPersonSingle,
                MasterEntity.Organization => Resources.DataModel_EntityOrganizationSingle,
                MasterEntity.Vehicle => Resources.DataModel_EntityVehicleSingle,
                MasterEntity.Incident => Resources.DataModel_EntityIncidentSingle,
                MasterEntity.Property => Resources.DataModel_EntityPropertySingle,
                _ => Resources.DataModel_EntityUnknown
            };
        }
    }
}

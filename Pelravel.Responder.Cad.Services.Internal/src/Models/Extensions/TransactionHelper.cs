/*
 * Builds one-line summaries of involved people and vehicles in the form "name or plate: role |
 * role". The wrapper overloads unwrap to the DTO and return null when there is none. Role keys are
 * turned into display text using Code1 from the context's coded value source.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Text;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Extensions
{
    public static class TransactionHelper
    {
        public static string GetTransactionSummary(this ICadIncidentInvolvedPerson person, ICadContextInternal context)
        {
            var dto = person.GetDto();
            if (dto == null)
            {
                return null;
            }

            return GetTransactionSummary(dto, context);
        }

        public static string GetTransactionSummary(this ICadIncidentInvolvedVehicle vehicle, ICadContextInternal context)
        {
            var dto = vehicle.GetDto();

            if (dto == null)
            {
                return null;
            }

            return GetTransactionSummary(dto, context);
        }

        public static string GetTransactionSummary(this Subject subject, ICadContextInternal context)
        {
            // Example: a subject named "NAME" whose role keys resolve to "W" and "V" gives "NAME:
            // W | V".
            return CombineSummaryValues(subject?.GetSubjectFullName(), CombineRoleSummaryValues(subject?.RoleKey.Select(x => GetRoleDisplayString(x, context)).ToArray()));
        }

        public static string GetTransactionSummary(this InvolvedVehicle vehicle, ICadContextInternal context)
        {
            // The licence plate is used whenever it is not null, and the VIN only when the plate
            // is null; an empty plate still wins over the VIN.
            return CombineSummaryValues(vehicle?.Vehicle.LicensePlate ?? vehicle?.Vehicle.Vin, CombineRoleSummaryValues(vehicle?.RoleKeys.Select(x => GetVehicleRoleDisplayString(x, context)).ToArray()));
        }

        private static string GetRoleDisplayString(string key, ICadContextInternal context)
        {
            var storeRole = context.CodedValueSource.GetCadRole(key);
            // A key with no matching role gives a null display string for that entry.
            return storeRole?.Code1;
        }

        private static string GetVehicleRoleDisplayString(string key, ICadContextInternal context)
        {
            var storeRole = context.CodedValueSource.GetVehicleRole(key);
            return storeRole?.Code1;
        }

        private static string CombineSummaryValues(params string[] displayValues)
        {
            return displayValues.ConcatenateWithSeparator(": ");
        }

        private static string CombineRoleSummaryValues(params string[] displayValues)
        {
            return displayValues.ConcatenateWithSeparator(" | ");
        }
    }
}

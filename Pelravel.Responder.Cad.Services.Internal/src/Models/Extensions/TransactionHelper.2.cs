/*
 * Builds one-line transaction summaries for involved persons and vehicles: an identifying text,
 * then a colon, then their role codes joined by " | ", for example a name followed by ": " and two
 * role codes. The interface overloads unwrap the underlying DTO and return null when there is
 * none. The DTO overloads look up each role key in the context's coded values and use the role's
 * Code1 as its display text.
 */
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Extensions
{
    public static class TransactionHelper
    {
        public static string GetTransactionSummary(this ICadIncidentInvolvedPerson person, ICadContextInternal context)
        {
            var subject = person.GetDto();
            if (subject == null)
            {
                return null;
            }

            return GetTransactionSummary(subject, context);
        }

        public static string GetTransactionSummary(this ICadIncidentInvolvedVehicle vehicle, ICadContextInternal context)
        {
            var involvedVehicle = vehicle.GetDto();
            if (involvedVehicle == null)
            {
                return null;
            }

            return GetTransactionSummary(involvedVehicle, context);
        }

        public static string GetTransactionSummary(this Subject subject, ICadContextInternal context)
        {
            var name = subject?.GetSubjectFullName();
            // When subject is null the whole null-conditional chain yields null, so null itself is
            // passed as the params array rather than an array holding null.
            var roles = CombineRoleSummaryValues(subject?.RoleKey.Select(x => GetRoleDisplayString(x, context)).ToArray());
            return CombineSummaryValues(name, roles);
        }

        public static string GetTransactionSummary(this InvolvedVehicle vehicle, ICadContextInternal context)
        {
            // The licence plate is preferred, and the VIN is used only when the plate is null.
            var description = vehicle?.Vehicle.LicensePlate ?? vehicle?.Vehicle.Vin;
            var roles = CombineRoleSummaryValues(vehicle?.RoleKeys.Select(x => GetVehicleRoleDisplayString(x, context)).ToArray());
            return CombineSummaryValues(description, roles);
        }

        private static string GetRoleDisplayString(string key, ICadContextInternal context)
        {
            var role = context.CodedValueSource.GetCadRole(key);
            // An unknown key yields a null role, so that role contributes null instead of
            // throwing.
            return role?.Code1;
        }

        private static string GetVehicleRoleDisplayString(string key, ICadContextInternal context)
        {
            var role = context.CodedValueSource.GetVehicleRole(key);
            return role?.Code1;
        }

        private static string CombineSummaryValues(params string[] displayValues)
        {
            // The identifying text and the already joined role string are combined with ": ", so
            // the role separator " | " only ever appears inside the second part.
            return displayValues.ConcatenateWithSeparator(": ");
        }

        private static string CombineRoleSummaryValues(params string[] displayValues)
        {
            return displayValues.ConcatenateWithSeparator(" | ");
        }
    }
}

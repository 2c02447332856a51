/*
 * Builds short text summaries for involved people and vehicles: a name, or a license plate falling
 * back to the VIN, followed by the display codes of their roles. Role keys are turned into codes
 * through the context's coded value source and joined with " | ", and that part is joined to the
 * name or plate with ": ".
 */
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;

public static class TransactionHelper
{
    /// <summary>
    /// The interface overloads return null when the item has no DTO, and otherwise pass the DTO to
    /// the overloads below.
    /// </summary>
    public static string GetTransactionSummary(this ICadIncidentInvolvedPerson person, ICadContextInternal context)
    {
        return person.GetDto() is { } subject ? GetTransactionSummary(subject, context) : null;
    }

    public static string GetTransactionSummary(this ICadIncidentInvolvedVehicle vehicle, ICadContextInternal context)
    {
        return vehicle.GetDto() is { } involvedVehicle ? GetTransactionSummary(involvedVehicle, context) : null;
    }

    public static string GetTransactionSummary(this Subject subject, ICadContextInternal context)
    {
        return CombineSummaryValues(
            subject?.GetSubjectFullName(),
            CombineRoleSummaryValues(subject?.RoleKey?
                .ToNonNull()
                .Select(x => GetRoleDisplayString(x, context))
                .ToArray())
        );
    }

    public static string GetTransactionSummary(this InvolvedVehicle vehicle, ICadContextInternal context)
    {
        // The VIN is used only when the plate is null; an empty plate is kept.
        return CombineSummaryValues(
            vehicle?.Vehicle?.LicensePlate ?? vehicle?.Vehicle?.Vin,
            CombineRoleSummaryValues(vehicle?.RoleKeys?
                .ToNonNull()
                .Select(x => GetVehicleRoleDisplayString(x, context))
                .ToArray())
        );
    }

    private static string GetRoleDisplayString(string key, ICadContextInternal context)
    {
        // An unknown key gives a null role, so this returns null for that key.
        var role = context.CodedValueSource.GetCadRole(key);
        return role?.Code1;
    }

    private static string GetVehicleRoleDisplayString(string key, ICadContextInternal context)
    {
        var role = context.CodedValueSource.GetVehicleRole(key);
        return role?.Code1;
    }

    private static string CombineSummaryValues(params string[] displayValues)
    {
        return TextUtil.ConcatenateWithSeparator(displayValues, ": ");
    }

    private static string CombineRoleSummaryValues(params string[] displayValues)
    {
        return TextUtil.ConcatenateWithSeparator(displayValues, " | ");
    }
}

/*
 * Filters a code field's codes down to those whose Id matches the key of a valid jurisdiction in
 * one of the given areas, keeping the field's order.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions;

public static class ActivePlanExtensions
{
    public static List<Code> GetValidJurisdictionCodes(
        this ActivePlan activePlan,
        ICodeField dependentField,
        List<string> areaIds,
        Func<Jurisdiction, bool> isValidJurisdictionFunc,
        Func<Jurisdiction, string> keyExtractor)
    {
        // A null or empty area list always yields no codes.
        if (areaIds == null || areaIds.Count == 0)
        {
            return [];
        }

        var filteredJurisdictions = activePlan.Jurisdictions
            .Where(x => areaIds.Contains(x.AreaKey))
            .ToList();

        var validIds = filteredJurisdictions
            .Where(isValidJurisdictionFunc)
            .Select(keyExtractor)
            .ToList();

        return dependentField.Codes.Where(x => validIds.Contains(x.Id)).ToList();
    }
}

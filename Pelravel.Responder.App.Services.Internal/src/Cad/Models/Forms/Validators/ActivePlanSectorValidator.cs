/*
 * Checks sectors against the active plan. It uses the jurisdiction's SectorKey and IsValidSector,
 * and unlike the beat check it does not depend on any other field.
 */
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;

public class ActivePlanSectorValidator : BaseActivePlanValidator
{
    public ActivePlanSectorValidator(ActivePlan activePlan, ICadFormContextInternal formContext, string areaFieldName)
        : base(activePlan, formContext, areaFieldName)
    {}

    protected override bool IsValidJurisdiction(Jurisdiction jurisdiction)
    {
        return jurisdiction.IsValidSector();
    }

    protected override string GetKey(Jurisdiction jurisdiction)
    {
        return jurisdiction.SectorKey;
    }
}

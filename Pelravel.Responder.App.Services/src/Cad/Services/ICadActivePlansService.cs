/*
 * Exposes the current active plans and looks up the plan for an agency key.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadActivePlansService
{
    ActivePlans CurrentActivePlans { get; }
    ActivePlan GetPlanForAgency(string agencyKey);
}

/*
 * Looks up an agency's report-number settings from the provisioning service. It returns default
 * when the service, its provisioning data or the agency id is null, when the lookup fails, or when
 * the agency found has no report numbers.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions
{
    public static class CadProvisioningExtensions
    {
        public static TrustedAgencyConfigurationReportNumbers GetReportNumberConfig(this ICadProvisioningService? provisioningService, string? agencyId)
        {

            if (provisioningService?.Provisioning != null
                && agencyId != null
                && provisioningService.Provisioning.TryGetAgencyConfiguration(agencyId, out var agency))
                return agency?.ReportNumbers ?? default;

            return default;
        }
    }
}

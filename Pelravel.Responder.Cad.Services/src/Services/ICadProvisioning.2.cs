/*
 * A read-only view of CAD provisioning: the unit agency key, the CAD type and defaults,
 * incident-initiate settings keyed by string, IRF lists for all agencies and the current agency,
 * and trusted agency configurations, with priority lookups per agency.
 */
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;


namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadProvisioning
    {
        string UnitAgencyKey { get; }
        CADProvisioningV2CadType CadType { get; }
        CADDefaults Defaults { get; }

        IReadOnlyDictionary<string, IncidentInitiate> IncidentInitiates { get; }

        IEnumerable<IRFV2> AllIRFs { get; }
        IEnumerable<IRFV2> CurrentAgencyIRFs { get; }
        TrustedAgencyConfiguration CurrentAgencyConfiguration { get; }
        IReadOnlyDictionary<string, TrustedAgencyConfiguration> TrustedAgencyConfigurations { get; }

        CodeTable GetPriorityCodeTable(string agencyKey);

        /// <summary>
        /// The result is a nullable int, so callers must handle a null order for a given agency key
        /// and priority code.
        /// </summary>
        int? GetPriorityOrder(string agencyKey, string priorityCode);
        IReadOnlyList<string> GetDistinctPriorities();
    }
}

/*
 * Read-only snapshot of CAD provisioning for the unit: its agency, CAD type, defaults, incident
 * initiate options, IRF lists, and per-agency configuration and priority tables.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadProvisioning
{

    string UnitAgencyKey { get; }

    CADProvisioningV2CadType CadType { get; }

    CADDefaults Defaults { get; }

    IReadOnlyList<IncidentInitiate> IncidentInitiates { get; }

    IncidentInitiate GetIncidentInitiate(string initiateId);

    IReadOnlyList<IRFV2> AllIRFs { get; }

    IReadOnlyList<IRFV2> CreateableIRFs { get; }

    TrustedAgencyConfiguration CurrentAgencyConfiguration { get; }

    /// <summary>
    /// Try pattern: returns false instead of throwing when there is no configuration for the key.
    /// </summary>
    bool TryGetAgencyConfiguration(string agencyKey, out TrustedAgencyConfiguration agencyConfiguration);

    CodeTable GetPriorityCodeTable(string agencyKey);
    /// <summary>
    /// Returns a nullable order, so callers must handle a priority code that has no order.
    /// </summary>
    int? GetPriorityOrder(string agencyKey, string priorityCode);
    /// <summary>
    /// Priority codes, with duplicates removed.
    /// </summary>
    IReadOnlyList<string> GetDistinctPriorities();
}

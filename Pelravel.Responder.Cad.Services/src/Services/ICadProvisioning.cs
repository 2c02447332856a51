/*
 * Holds the provisioned gateway settings for a unit: its agency key, the CAD type, defaults,
 * incident initiates, and IRFV2 lists in full and creatable subsets. Agency configuration can be
 * fetched by key, either through a Try method that reports absence in its return value or through
 * a direct getter. Priorities are resolved per agency: GetPriorityOrder returns a nullable order,
 * and GetDistinctPriorities lists priorities without repeats.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadProvisioning
{
    public string UnitAgencyKey { get; }
    
    public CADProvisioningV2CadType CadType { get; }
    
    public CADDefaults Defaults { get; }
    
    public IReadOnlyList<IncidentInitiate> IncidentInitiates { get; }

    public IncidentInitiate GetIncidentInitiate(string initiateId);
    
    public IReadOnlyList<IRFV2> AllIRFs { get; }
    
    public IReadOnlyList<IRFV2> CreateableIRFs { get; }

    TrustedAgencyConfiguration CurrentAgencyConfiguration { get; }

    public bool TryGetAgencyConfiguration(string agencyKey, out TrustedAgencyConfiguration agencyConfiguration);
    
    public TrustedAgencyConfiguration GetAgencyConfiguration(string agencyKey);

    public CodeTable GetPriorityCodeTable(string agencyKey);

    public int? GetPriorityOrder(string agencyKey, string priorityCode);

    public IReadOnlyList<string> GetDistinctPriorities();
}

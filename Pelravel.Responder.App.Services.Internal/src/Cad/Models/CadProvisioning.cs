/*
 * Wraps the server's CAD provisioning so the app can ask which agency, incident forms, incident
 * presets and priorities apply to this unit. The constructor copies the IRF list and indexes
 * agencies by key and each agency's priorities by value. The unit's agency key, the creatable IRFs
 * and the valid presets are computed lazily on first use, because the preset check needs the
 * creatable IRFs and those need the agency key. Priority lookups build code tables and order
 * values from the per-agency dictionaries, with a null Order treated as -1.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

/// <summary>
/// Represents the set of CAD information provided by the server,
/// allowing the app to interpret the raw values to transform the 
/// data into a friendlier representation to the user.
/// </summary>
public class CadProvisioning : ICadProvisioning
{
    private readonly Lazy<string?> _unitAgencyKey;
    private readonly CADProvisioningV2 _provisioning;
    private readonly List<IRFV2> _allIrfs;
    private readonly Lazy<List<IRFV2>> _createableIrfs;
    private readonly Lazy<List<IncidentInitiate>> _validIncidentInitiates;
    private readonly Dictionary<string, TrustedAgencyConfiguration> _trustedAgencyConfigurations;
    private readonly Dictionary<string, Dictionary<string, IncidentPriority>> _agencyPriorities;

    /// <summary>
    /// Constructs this instance from the given server data model class instance and identity service
    /// </summary>
    /// <param name="provisioning">The server data</param>
    /// <param name="cadIdentityService">The CAD identity service</param>
    public CadProvisioning(CADProvisioningV2 provisioning, ICadIdentityService cadIdentityService)
    {
        // The identity service is only consulted on first access to the unit agency key, not
        // during construction.
        _unitAgencyKey = new Lazy<string?>(cadIdentityService.GetUnitAgencyKey);
        _provisioning = provisioning;
        _allIrfs = provisioning.Irfs.ToList();
        // An IRF is creatable only when it lists the unit's agency key and CreateOnMobile is true;
        // a null CreateOnMobile counts as false.
        _createableIrfs = new Lazy<List<IRFV2>>(() => _allIrfs.Where(x => x.AgencyKeys.Contains(_unitAgencyKey.Value)).Where(x => x.CreateOnMobile ?? false).ToList());
        // Building this list depends on _createableIrfs, so it also waits until first use.
        _validIncidentInitiates = new Lazy<List<IncidentInitiate>>(ProvideValidIncidentInitiates);
        // ToDictionary throws if two agencies share an AgencyKey, so such provisioning fails here
        // in the constructor.
        _trustedAgencyConfigurations = _provisioning.Agencies.ToDictionary(x => x.AgencyKey);
        _agencyPriorities = CreateAgencyPriorities(provisioning);
    }

    /// <summary>
    /// Gets the agency key of the unit; maybe null if the unit name does not follow CAD conventions
    /// </summary>
    public string? UnitAgencyKey => _unitAgencyKey.Value;

    /// <summary>
    /// Gets the CAD type
    /// </summary>
    public CADProvisioningV2CadType CadType => _provisioning.CadType;

    /// <summary>
    /// Gets the default values to use for queries and new incidents
    /// </summary>
    public CADDefaults Defaults => _provisioning.Defaults;

    /// <summary>
    /// Gets the incident initiates valid for the unit/device
    /// </summary>
    public IReadOnlyList<IncidentInitiate> IncidentInitiates => _validIncidentInitiates.Value;

    /// <summary>
    /// Gets the agency configuration for the current agency, or null if no agency
    /// </summary>
    public TrustedAgencyConfiguration? CurrentAgencyConfiguration
    {
        get
        {
            // A null key would throw in the dictionary lookup, so it is answered with null first.
            if (_unitAgencyKey.Value is null)
            {
                return null;
            }

            return _trustedAgencyConfigurations.GetValueOrDefault(_unitAgencyKey.Value);
        }
    }

    /// <summary>
    /// Gets an incident initiate by its id, or null if it doesn't exist
    /// </summary>
    /// <param name="initiateId">The id to search for</param>
    /// <returns>The matching incident initiate or null</returns>
    public IncidentInitiate? GetIncidentInitiate(string initiateId)
    {
        // Only presets that passed CheckIsValid are searched, so a preset the server sent but that
        // is invalid for this unit returns null.
        return _validIncidentInitiates.Value.FirstOrDefault(x => x.Id == initiateId);
    }

    /// <summary>
    /// Gets all IRFs provided by the server
    /// </summary>
    public IReadOnlyList<IRFV2> AllIRFs => _allIrfs;

    /// <summary>
    /// Gets creatable IRFs valid for the current unit
    /// </summary>
    public IReadOnlyList<IRFV2> CreateableIRFs => _createableIrfs.Value;

    /// <summary>
    /// Tries to get the configuration for the given agency key, and returns true if it's available
    /// </summary>
    /// <param name="agencyKey">The agency key</param>
    /// <param name="agencyConfiguration">Out; the configuration</param>
    /// <returns>Is the configuration available</returns>
    public bool TryGetAgencyConfiguration(string agencyKey, out TrustedAgencyConfiguration? agencyConfiguration)
    {
        return _trustedAgencyConfigurations.TryGetValue(agencyKey, out agencyConfiguration);
    }

    /// <summary>
    /// Gets the priority code table for a given agency key; the table is empty if the key is null or unknown.
    /// </summary>
    /// <param name="agencyKey">The agency key to get the priority table for</param>
    /// <returns>The initialised code table which will always be non-null</returns>
    public CodeTable GetPriorityCodeTable(string? agencyKey)
    {
        CodeTable result = new CodeTable();
        if (agencyKey is not null && _agencyPriorities.TryGetValue(agencyKey, out var agencyPriorities))
        {
            // Set the order based on decreasing values
            foreach (var priority in agencyPriorities.Values.OrderByDescending(GetPriorityOrder))
            {
                result.Codes.Add(CreatePriorityCode(agencyKey, priority));
            }
        }

        return result;
    }

    /// <summary>
    /// Gets a priority's order
    /// </summary>
    /// <param name="agencyKey">The agency key</param>
    /// <param name="priorityCode">The priority code</param>
    /// <returns>The order or null if not found</returns>
    public int? GetPriorityOrder(string? agencyKey, string? priorityCode)
    {
        // Returns null when the agency or code is unknown, but returns -1 for a known priority
        // whose Order is null.
        if (agencyKey is not null && priorityCode is not null &&
            _agencyPriorities.TryGetValue(agencyKey, out var agencyPriorities) &&
            agencyPriorities.TryGetValue(priorityCode, out var priority))
        {
            return GetPriorityOrder(priority);
        }

        return null;
    }

    /// <summary>
    /// Gets the list of unique priority code IDs ordered by descending order
    /// </summary>
    /// <returns>The unique priority code IDs as a list</returns>
    public IReadOnlyList<string> GetDistinctPriorities()
    {
        // Flattens every agency's priorities before sorting. Distinct keeps the first occurrence,
        // so a value is positioned by its highest order in any agency. For example, "P1" with
        // order 5 in one agency and 2 in another is placed at 5.
        return _agencyPriorities.Values
            .SelectMany(x => x.Values)
            .OrderByDescending(GetPriorityOrder)
            .Select(x => x.PriorityValue)
            .Distinct()
            .ToList();
    }

    private bool CheckIsValid(IncidentInitiate incidentInitiate)
    {
        // Preset types not named here are never offered.
        switch (incidentInitiate.PresetType)
        {
            case IncidentInitiatePresetType.FormE:
            case IncidentInitiatePresetType.FormEIncomplete:
                return HasMatchingIrfInCurrentAgency(incidentInitiate);
            case IncidentInitiatePresetType.CADReminder:
                return HasOtherIRFs();
            default:
                return false;
        }
    }

    private bool HasMatchingIrfInCurrentAgency(IncidentInitiate incidentInitiate)
    {
        return _createableIrfs.Value.Any(x => IsMatchingIRF(incidentInitiate, x));
    }

    private static bool IsMatchingIRF(IncidentInitiate incidentInitiate, IRFV2 irf)
    {
        // Both the incident type key and the modifying circumstance key must be equal.
        return irf.IncidentTypeKey == incidentInitiate.IncidentTypeKey &&
               irf.ModifyingCircumstanceKey == incidentInitiate.ModCirKey;
    }

    private bool HasOtherIRFs()
    {
        // This is only reached through ProvideValidIncidentInitiates, which has already found
        // IncidentInitiation to be non-null.
        var irfKeys = _provisioning.Defaults
            .IncidentInitiation
            .Where(x => x.PresetType != IncidentInitiatePresetType.CADReminder)
            .Select(x => (x.IncidentTypeKey, x.ModCirKey))
            .ToHashSet();
        // Value tuples compare element by element. A reminder is valid only when at least one
        // creatable IRF has a type and circumstance pair that no non-reminder preset covers.
        return _createableIrfs.Value.Any(x => !irfKeys.Contains((
            x.IncidentTypeKey, x.ModifyingCircumstanceKey)));
    }

    private static Dictionary<string, Dictionary<string, IncidentPriority>> CreateAgencyPriorities(
        CADProvisioningV2 provisioning)
    {
        Dictionary<string, Dictionary<string, IncidentPriority>> result = new();
        foreach (var agency in provisioning.Agencies)
        {
            // ToDictionary throws on a duplicate PriorityValue within one agency.
            result[agency.AgencyKey] = agency.Priorities.ToDictionary(x => x.PriorityValue);
        }

        return result;
    }

    private static Code CreatePriorityCode(string agencyKey, IncidentPriority priority)
    {
        // Every text field carries the priority value, and the start and end dates span the full
        // DateTimeOffset range.
        return new Code
        {
            Id = priority.PriorityValue,
            ExternalId = priority.PriorityValue,
            Code1 = priority.PriorityValue,
            Description = priority.PriorityValue,
            DisplayValue = priority.PriorityValue,
            StartDate = DateTimeOffset.MinValue.ToString(),
            EndDate = DateTimeOffset.MaxValue.ToString(),
            Attributes =
            [
                new CodeAttribute
                {
                    // Each priority code is marked active and tagged with its agency and order.
                    Name = "isActive", Value = bool.TrueString
                },
                new CodeAttribute
                {
                    Name = "agencyKey", Value = agencyKey
                },
                new CodeAttribute
                {
                    Name = "order", Value = GetPriorityOrder(priority).ToString("D6")
                }
            ]
        };
    }

    private static int GetPriorityOrder(IncidentPriority priority)
    {
        return priority.Order ?? -1;
    }

    private List<IncidentInitiate> ProvideValidIncidentInitiates()
    {
        // A null Defaults or a null IncidentInitiation yields an empty list instead of throwing.
        return _provisioning.Defaults?.IncidentInitiation?.Where(CheckIsValid).ToNonNullList() ?? [];
    }
}

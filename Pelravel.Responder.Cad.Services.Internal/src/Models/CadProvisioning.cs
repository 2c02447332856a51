/*
 * Wraps a CAD provisioning DTO for one unit's agency and builds lookups from it once, in the
 * constructor. Default incident-initiation presets are kept only if the unit's agency has IRFs
 * that can be created on mobile for them. Agency configurations are indexed by agency key, and
 * priorities are indexed per agency by priority value. Priority queries read that map, rank
 * priorities by Order with the highest first, and turn them into code-table entries.
 */
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;


namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public class CadProvisioning : ICadProvisioning
	{
		private readonly string _unitAgencyKey;
		private readonly CADProvisioningV2 _provisioning;
		private readonly Dictionary<string, IncidentInitiate> _incidentInitiates;
		private readonly Dictionary<string, TrustedAgencyConfiguration> _trustedAgencyConfigurations;
		private readonly Dictionary<string, Dictionary<string, IncidentPriority>> _agencyPriorities;

		public CadProvisioning(CADProvisioningV2 provisioning, string unitAgencyKey)
		{
			// Both fields must be set before the presets are filtered below, because CheckIsValid
			// reads them through CurrentAgencyIRFs.
			_unitAgencyKey = unitAgencyKey;
			_provisioning = provisioning;

			_incidentInitiates = _provisioning.Defaults.IncidentInitiation
				.Where(CheckIsValid)
				.ToDictionary(x => x.Id);

			// ToDictionary throws if two agencies share an AgencyKey, and it runs before
			// CreateAgencyPriorities.
			_trustedAgencyConfigurations = _provisioning.Agencies.ToDictionary(x => x.AgencyKey);

			_agencyPriorities = CreateAgencyPriorities(provisioning);
		}

		public string UnitAgencyKey => _unitAgencyKey;
		public CADProvisioningV2CadType CadType => _provisioning.CadType;
		public CADDefaults Defaults => _provisioning.Defaults;
		public IReadOnlyDictionary<string, IncidentInitiate> IncidentInitiates => _incidentInitiates;
		public IReadOnlyDictionary<string, TrustedAgencyConfiguration> TrustedAgencyConfigurations => _trustedAgencyConfigurations;

		public TrustedAgencyConfiguration? CurrentAgencyConfiguration => _trustedAgencyConfigurations.GetValueOrDefault(_unitAgencyKey);

		public IEnumerable<IRFV2> AllIRFs => _provisioning.Irfs;
		/// <summary>
		/// The filter runs again on every enumeration.
		/// </summary>
		public IEnumerable<IRFV2> CurrentAgencyIRFs => _provisioning.Irfs.Where(x => x.AgencyKeys.Contains(_unitAgencyKey));

		public CodeTable GetPriorityCodeTable(string agencyKey)
		{
			var result = new CodeTable();

			// A null or unknown agency key gives an empty table rather than an error.
			if (agencyKey is not null && _agencyPriorities.TryGetValue(agencyKey, out var agencyPriorities))
			{
				foreach (var priority in agencyPriorities.Values.OrderByDescending(GetPriorityOrder))
				{
					result.Codes.Add(CreatePriorityCode(agencyKey, priority));
				}
			}

			return result;
		}

		/// <summary>
		/// Returns null if either key is null or the priority is not provisioned. A provisioned
		/// priority with no Order gives -1, not null.
		/// </summary>
		public int? GetPriorityOrder(string agencyKey, string priorityCode)
		{
			if (agencyKey is not null && priorityCode is not null && _agencyPriorities.TryGetValue(agencyKey, out var priorities) && priorities.TryGetValue(priorityCode, out var priority))
			{
				return GetPriorityOrder(priority);
			}

			return null;
		}

		public IReadOnlyList<string> GetDistinctPriorities()
		{
			return _agencyPriorities.SelectMany(x => x.Value.Values) // All incident priorities
				.OrderByDescending(GetPriorityOrder) // Order priorities, highest first
				.Select(x => x.PriorityValue)
				.Distinct()
				.ToList();
		}


		/// <summary>
		/// Custom and Override presets are kept only if a creatable IRF in the unit's agency
		/// matches their incident type and modifying circumstance. Other is kept only if some
		/// creatable IRF is matched by no non-Other preset. Any other preset type is dropped.
		/// </summary>
		private bool CheckIsValid(IncidentInitiate incidentInitiate) => incidentInitiate.PresetType switch
		{
			IncidentInitiatePresetType.Custom or IncidentInitiatePresetType.Override => HasMatchingIrfInCurrentAgency(incidentInitiate),
			IncidentInitiatePresetType.Other => HasOtherIRFs(),
			_ => false
		};

		private bool HasMatchingIrfInCurrentAgency(IncidentInitiate incidentInitiate) => CurrentAgencyIRFs.Any(x => IsMatchingIRF(incidentInitiate, x));
		private static bool IsMatchingIRF(IncidentInitiate incidentInitiate, IRFV2 irf) => irf.CreateOnMobile.GetValueOrDefault() && irf.IncidentTypeKey == incidentInitiate.IncidentTypeKey && irf.ModifyingCircumstanceKey == incidentInitiate.ModCirKey;

		private bool HasOtherIRFs()
		{
			// The key set is built from every non-Other preset in the defaults, including ones
			// CheckIsValid rejects. Example: the presets cover only (A, X), and the creatable IRFs
			// are (A, X) and (B, Y), so (B, Y) is uncovered and Other is kept.
			var irfKeys = _provisioning.Defaults.IncidentInitiation
				.Where(x => x.PresetType != IncidentInitiatePresetType.Other)
				.Select(x => (x.IncidentTypeKey, x.ModCirKey))
				.ToHashSet();

			return CurrentAgencyIRFs.Any(x => x.CreateOnMobile.GetValueOrDefault() && !irfKeys.Contains((x.IncidentTypeKey, x.ModifyingCircumstanceKey)));
		}

		private static Dictionary<string, Dictionary<string, IncidentPriority>> CreateAgencyPriorities(CADProvisioningV2 provisioning)
		{
			var result = new Dictionary<string, Dictionary<string, IncidentPriority>>();

			foreach (var agency in provisioning.Agencies)
			{
				// ToDictionary throws if one agency lists the same PriorityValue twice.
				result[agency.AgencyKey] = agency.Priorities.ToDictionary(x => x.PriorityValue);
			}

			return result;
		}

		/// <summary>
		/// The order attribute uses D6 padding, so Order 42 becomes "000042" and a missing Order
		/// (-1) becomes "-000001".
		/// </summary>
		private static Code CreatePriorityCode(string agencyKey, IncidentPriority priority)
		{
			return new Code
			{
				Id = priority.PriorityValue,
				ExternalId = priority.PriorityValue,
				Code1 = priority.PriorityValue,
				Description = priority.PriorityValue,
				DisplayValue = priority.PriorityValue,

				StartDate = DateTimeOffset.MinValue.ToString(), // This priority is active until end of time
				EndDate = DateTimeOffset.MaxValue.ToString(),

				Attributes = new List<CodeAttribute>
				{
					new()
					{
						Name = "isActive",
						Value = bool.TrueString
					},
					new()
					{
						Name = "agencyKey",
						Value = agencyKey
					},
					new()
					{
						Name = "order",
						Value = GetPriorityOrder(priority).ToString("D6") // order as an string to be more sortable
					}
				}
			};
		}

		/// <summary>
		/// A missing Order becomes -1, so priorities without one rank below any with Order 0 or
		/// above.
		/// </summary>
		private static int GetPriorityOrder(IncidentPriority priority) => priority.Order.GetValueOrDefault(-1);
	}
}

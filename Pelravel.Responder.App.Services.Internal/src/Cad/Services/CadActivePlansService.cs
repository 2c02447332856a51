/*
 * Keeps the latest active plans in memory behind a lock and persists them through the repository,
 * so LoadAsync can restore them and Unload can clear them.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Repositories;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public class CadActivePlansService(ICadActivePlansRepository activePlansRepository)
	: ICadActivePlansServiceInternal
{
	private ActivePlans? _activePlans;

	private readonly object _lock = new();

	public ActivePlans? CurrentActivePlans
	{
		get
		{
			lock (_lock)
			{
				return _activePlans;
			}
		}
		private set
		{
			lock (_lock)
			{
				_activePlans = value;
			}
		}
	}

	public async Task UpdateActivePlansAsync(ActivePlans dto)
	{
		// Memory is updated before the save, so readers see the new plans even if PutAsync then
		// fails.
		CurrentActivePlans = dto;

		await activePlansRepository.PutAsync(CurrentActivePlans);
	}

	public ActivePlan? GetPlanForAgency(string agencyKey)
	{
		lock (_lock)
		{
			// Returns the first plan whose agency key matches exactly, or null when nothing is
			// loaded or no plan matches.
			return _activePlans?.Plans?.FirstOrDefault(p => p.AgencyKey == agencyKey);
		}
	}

	public async Task LoadAsync()
	{
		var result = await activePlansRepository.TryGetAsync();

		// A null from the repository leaves any plans already held in place.
		if (result != null)
		{
			CurrentActivePlans = result;
		}
	}

	public void Unload()
	{
		CurrentActivePlans = null;
	}
}

/*
 * Wraps the generated dispatch-system client so callers pass only domain data. Each call obtains a
 * fresh client from the factory and resolves the customer ID from the identity service. Incident,
 * unit and monitor-area operations also take the current session ID from the lazily created CAD
 * service. Most write operations return just the correlation ID carried in the response result.
 * Book-on adds device details from the identity service to the caller's unit parameters, while
 * active plans and provisioning need no customer or session. Failures from the generated client or
 * identity lookups propagate unchanged to the caller.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;

public class SimpleCadClient : ISimpleCadClient
{
	private readonly IFactory<ICadClient> _clientFactory;
	private readonly ICadIdentityService _cadIdentityService;
	/// <summary>
	/// Wrapped in Lazy so the CAD service is created by its factory only on the first session
	/// lookup; Lazy's default thread-safe mode runs the factory once even under concurrent first
	/// calls.
	/// </summary>
	private readonly Lazy<ICadService> _lazyCadService;

	public SimpleCadClient(IFactory<ICadClient> clientFactory, IFactory<ICadService> cadServiceFactory,
		ICadIdentityService cadIdentityService)
	{
		_clientFactory = clientFactory;
		_cadIdentityService = cadIdentityService;
		_lazyCadService = new Lazy<ICadService>(cadServiceFactory.Create);
	}

	/// <summary>
	/// Each read of this property asks the factory again, so methods copy it into a local once and
	/// use that instance for their single request.
	/// </summary>
	private ICadClient Client => _clientFactory.Create();
	private ICadService CadService => _lazyCadService.Value;

	private Task<string> GetCustomerIdAsync(CancellationToken cancellationToken)
	{
		return _cadIdentityService.GetCustomerIdAsync(cancellationToken);
	}

	private async Task<string?> GetSessionIdAsync(CancellationToken cancellationToken)
	{
		// Yields null when there is no current session; callers pass that null straight through as
		// the session ID.
		return (await CadService.CurrentSession.GetSessionAsync(cancellationToken))?.Id;
	}

	public async Task<Unit> GetMyUnitAsync(CancellationToken cancellationToken)
	{
		var client = Client;

		var customerId = await GetCustomerIdAsync(cancellationToken);

		// The customer ID is awaited before the request, so a failed or cancelled identity lookup
		// means no request is sent.
		return (await client.GetMyUnitAsync(customerId, cancellationToken)).Result;
	}

	public async Task<string> BookOnAsync(CadBookOnUserParams userParams, bool removePreviousSession,
		CancellationToken cancellationToken)
	{
		var bookOnParams = CreateBookOnParams(userParams, removePreviousSession);

		var client = Client;

		var customerId = await GetCustomerIdAsync(cancellationToken);

		return (await client.BookOnAsync(customerId, bookOnParams, cancellationToken)).Result.CorrelationId;
	}

	/// <summary>
	/// Maps the caller's unit number to the call sign and the coverage area, sector and beat to the
	/// jurisdictional assignment keys; the device ID always comes from the identity service rather
	/// than the caller.
	/// </summary>
	private BookOnParams CreateBookOnParams(CadBookOnUserParams userParams, bool removePreviousSession)
	{
		return new BookOnParams
		{
			CallSign = userParams.UnitNumber,
			Assignment = new JurisdictionalAssignment
			{
				AreaKeys = userParams.CoverageAreaId,
				SectorKeys = userParams.Sector,
				BeatKeys = userParams.Beat
			},
			RoleKey = userParams.RoleId,
			DeviceId = _cadIdentityService.DeviceId,
			IsRemovePrevSession = removePreviousSession,
			VehicleId = userParams.VehicleId
		};
	}

	public async Task<ActivePlans> GetActivePlansAsync(CancellationToken cancellationToken)
	{
		// Unlike the session-bound calls, active plans and provisioning are requested without a
		// customer or session ID.
		return (await Client.GetActivePlansAsync(cancellationToken)).Result;
	}

	public async Task<CADProvisioningV2> GetProvisioningAsync(CancellationToken token)
	{
		return (await Client.GetProvisioningV2Async(token)).Result;
	}

	public async Task<SessionStatusAndContents> GetCurrentSessionAsync(CancellationToken cancellationToken)
	{
		var client = Client;

		var customerId = await GetCustomerIdAsync(cancellationToken);

		// Identifies the session by customer ID together with the device ID and user name held by
		// the identity service.
		return (await client.GetCurrentSessionAsync(customerId, _cadIdentityService.DeviceId,
			_cadIdentityService.UserName, cancellationToken)).Result;
	}

	/// <summary>
	/// The session ID comes from the caller here, not from the CAD service; keepUnitActive sets the
	/// flag asking the dispatch system to keep the unit active after book-off.
	/// </summary>
	public async Task<string> BookOffAsync(string sessionId, bool keepUnitActive, CancellationToken cancellationToken)
	{
		var bookOffParams = new BookOffParams()
		{
			IsKeepUnitActiveOnCAD = keepUnitActive
		};

		var client = Client;

		var customerId = await GetCustomerIdAsync(cancellationToken);

		return (await client.BookOffAsync(customerId, sessionId, bookOffParams, cancellationToken)).Result.CorrelationId;
	}

	/// <summary>
	/// Wraps a plain unit ID in the handle type the dispatch request expects, with only the unit
	/// key set.
	/// </summary>
	private UnitHandle ToUnitHandle(string unitId)
	{
		return new UnitHandle
		{
			Key = unitId
		};
	}

	public async Task<string> AddIncidentCommentAsync(ICadIncidentKey incidentKey, AddCommentParams comment, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		// Customer ID and session ID are fetched one after the other, each honouring the
		// cancellation token; this pattern repeats in every session-bound method below.
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.AddIncidentCommentAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId, comment,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> UpdateUnitStatusAsync(string unitId, UnitStatusUpdate updateInfo, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.UpdateUnitStatusAsync(customerId, sessionId, unitId, updateInfo, cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> DispatchUnitToIncidentAsync(ICadIncidentKey incidentKey, string unitId, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		// The incident is addressed by both its incident ID and dispatch ID from the key, and the
		// unit by the handle built from unitId.
		return (await client.DispatchUnitToIncidentAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId,
			ToUnitHandle(unitId), cancellationToken)).Result.CorrelationId;
	}

	public async Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		// The monitor-area collection is sent as given; this call returns no correlation ID and
		// completes once the request does.
		await client.SetMonitorAreasAsync(customerId, sessionId,
			new() { AreaKeys = monitorAreaKeys }, cancellationToken);
	}

	public async Task<string> GenerateReportNumber(ICadIncidentKey incidentKey, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		// Uses the V2 endpoint that generates a report number and assigns it to the incident in
		// one request; only the correlation ID is returned, not the number itself.
		return (await client.GenerateAndAssignIncidentReportNumberV2Async(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> CreateIncidentAsync(CreateIncidentRequest request, CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.CreateIncidentAsync(customerId, sessionId, request, cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> UpdateIncidentTypeAsync(ICadIncidentKey incidentKey, IncidentTypeUpdate body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.UpdateIncidentTypeAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId, body,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> UpdateIncidentAddressAsync(ICadIncidentKey incidentKey, Address body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.UpdateIncidentAddressAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId, body,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> AddSubjectAsync(ICadIncidentKey incidentKey, Subject body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.AddSubjectAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId, body,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> UpdateSubjectAsync(ICadIncidentKey incidentKey, Subject body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		// The subject's own Key is sent as the path identifier, so the body must carry the key of
		// an existing subject.
		return (await client.UpdateSubjectAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId,
			body.Key, body,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> DeleteSubjectAsync(ICadIncidentKey incidentKey, string subjectId,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.DeleteSubjectAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId,
			subjectId,
			cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> AddVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.AddVehicleAsync(customerId, sessionId, incidentKey.IncidentId, incidentKey.DispatchId,
			body, cancellationToken)).Result.CorrelationId;
	}

	public async Task<string> UpdateVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		// As with subjects, body.Key selects which involved vehicle is updated.
		return (await client.UpdateVehicleAsync(customerId, sessionId, incidentKey.IncidentId,
				incidentKey.DispatchId, body.Key,
				body, cancellationToken))
			.Result.CorrelationId;
	}

	public async Task<string> DeleteVehicleAsync(ICadIncidentKey incidentKey, string vehicleId,
		CancellationToken cancellationToken)
	{
		var client = Client;
		var customerId = await GetCustomerIdAsync(cancellationToken);
		var sessionId = await GetSessionIdAsync(cancellationToken);

		return (await client.DeleteVehicleAsync(customerId, sessionId, incidentKey.IncidentId,
			incidentKey.DispatchId, vehicleId,
			cancellationToken)).Result.CorrelationId;
	}
}

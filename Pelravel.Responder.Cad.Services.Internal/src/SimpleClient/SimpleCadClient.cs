/*
 * Wraps the generated CAD gateway client so callers pass only domain arguments. Before forwarding
 * a request to the gateway, each call resolves the customer id from the identity service and, for
 * calls made within a session, the current session id from the CAD service. Write calls return the
 * response's correlation id, while the read calls return the response payload itself. A gateway
 * client is requested from the factory each time Client is read, whereas the CAD service is
 * created once, on first use. Within a call the awaits run one after another in argument order:
 * customer id first, then session id, then the gateway request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Cad.Services.Internal.SimpleClient
{
    [SuppressMessage("ReSharper", "ArrangeObjectCreationWhenTypeNotEvident")]
    public class SimpleCadClient : ISimpleCadClient
    {
        /// <summary>
        /// Through Client, this factory is asked for a client on every gateway call; whether those
        /// instances are shared depends on the factory.
        /// </summary>
        private readonly IFactory<ICadClient> _clientFactory;
        private readonly ICadIdentityService _cadIdentityService;

        public SimpleCadClient(IFactory<ICadClient> clientFactory, IFactory<ICadService> cadServiceFactory, ICadIdentityService cadIdentityService)
        {
            _clientFactory = clientFactory;
            _cadIdentityService = cadIdentityService;
            // Wrapping the factory call in Lazy defers creating the CAD service until a session id
            // is first needed, then reuses that one instance for every later call.
            _lazyCadService = new Lazy<ICadService>(cadServiceFactory.Create);
        }

        /// <summary>
        /// The factory is called on each read, so every method below makes its own Create call.
        /// </summary>
        private ICadClient Client => _clientFactory.Create();

        private ICadService CadService => _lazyCadService.Value;

        private readonly Lazy<ICadService> _lazyCadService;

        private Task<string> GetCustomerIdAsync(CancellationToken cancellationToken) =>
            _cadIdentityService.GetCustomerIdAsync(cancellationToken);

        /// <summary>
        /// Returns null when the CAD service reports no current session, and the in-session callers
        /// below pass that null on to the gateway unchanged.
        /// </summary>
        private async Task<string> GetSessionIdAsync(CancellationToken cancellationToken)
        {
            var session = await CadService.CurrentSession.GetSessionAsync(cancellationToken);
            return session?.Id;
        }

        public async Task<Unit> GetMyUnitAsync(CancellationToken cancellationToken)
        {
            // C# evaluates Client, and so calls the factory, before awaiting the customer id
            // argument; only the customer id is sent, and the payload is returned.
            var result = await Client.GetMyUnitAsync(await GetCustomerIdAsync(cancellationToken), cancellationToken);

            return result.Result;
        }

        /// <summary>
        /// Sends the customer id and the built parameters but no current session id, and returns
        /// the correlation id from the response.
        /// </summary>
        public async Task<string> BookOnAsync(CadBookOnUserParams userParams, bool removePreviousSession, CancellationToken cancellationToken)
        {
            var bookOnParams = CreateBookOnParams(userParams, removePreviousSession);
            var result = await Client.BookOnAsync(await GetCustomerIdAsync(cancellationToken), bookOnParams, cancellationToken);

            return result.Result.CorrelationId;
        }

        /// <summary>
        /// Maps the caller's parameters onto the gateway shape: the unit number becomes the call
        /// sign, the coverage area, sector and beat keys form the jurisdictional assignment, and
        /// the device id comes from the identity service rather than from the caller.
        /// </summary>
        private BookOnParams CreateBookOnParams(CadBookOnUserParams userParams,
                                                bool removePreviousSession)
        {
            return new BookOnParams
            {
                CallSign = userParams.UnitNumber,
                Assignment = new JurisdictionalAssignment
                {
                    AreaKeys = userParams.CoverageAreaId,
                    SectorKeys = userParams.Sector,
                    BeatKeys = userParams.Beat,
                },
                RoleKey = userParams.RoleId,
                DeviceId = _cadIdentityService.DeviceId,
                IsRemovePrevSession = removePreviousSession,
                VehicleId = userParams.VehicleId
            };
        }

        public async Task<CADProvisioningV2> GetProvisioningAsync(CancellationToken token)
        {
            // This is the only call here that sends neither a customer id nor a session id.
            var result = await Client.GetProvisioningV2Async(token);
            return result.Result;
        }

        public async Task<SessionStatusAndContents> GetCurrentSessionAsync(CancellationToken cancellationToken)
        {
            // The session is identified by customer id, device id and user name from the identity
            // service, not by the current session id.
            var result = await Client.GetCurrentSessionAsync(
                await GetCustomerIdAsync(cancellationToken),
                _cadIdentityService.DeviceId,
                _cadIdentityService.UserName,
                cancellationToken);
            return result.Result;
        }

        /// <summary>
        /// Uses the session id the caller passes instead of looking up the current one, so the
        /// caller chooses which session the request targets.
        /// </summary>
        public async Task<string> BookOffAsync(string sessionId, bool keepUnitActive, CancellationToken cancellationToken)
        {
            var bookOffParams = new BookOffParams
            {
                IsKeepUnitActiveOnCAD = keepUnitActive
            };
            var result = await Client.BookOffAsync(await GetCustomerIdAsync(cancellationToken), sessionId, bookOffParams, cancellationToken);
            return result.Result.CorrelationId;
        }

        /// <summary>
        /// Wraps a unit id in the handle type the dispatch endpoint takes; only UnitKey is set.
        /// </summary>
        private ETaggedUnitHandle ToUnitHandle(string unitId)
        {
            return new ETaggedUnitHandle
            {
                UnitKey = unitId,
            };
        }
                
        public async Task<string> AddIncidentCommentAsync(ICadIncidentKey incidentKey,
                                                          AddCommentParams comment,
                                                          CancellationToken cancellationToken)
        {
            // Incident calls address the incident by both IncidentId and DispatchId from the key,
            // sent after the customer and session ids.
            var result = await Client.AddIncidentCommentAsync(
                await GetCustomerIdAsync(cancellationToken), await GetSessionIdAsync(cancellationToken), incidentKey.IncidentId,
                incidentKey.DispatchId,
                comment, cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> UpdateUnitStatusAsync(string unitId,
                                                        UnitStatusUpdate updateInfo,
                                                        CancellationToken cancellationToken)
        {
            // The unit id is sent as a plain string beside the customer and session ids; unlike
            // dispatch, it is not wrapped in a handle.
            var result = await Client.UpdateUnitStatusAsync(
                await GetCustomerIdAsync(cancellationToken), await GetSessionIdAsync(cancellationToken), unitId, updateInfo,
                cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> DispatchUnitToIncidentAsync(ICadIncidentKey incidentKey,
                                                              string unitId,
                                                              CancellationToken cancellationToken)
        {
            // The unit goes over as an ETaggedUnitHandle built by ToUnitHandle, after the
            // incident's two ids.
            var result = await Client.DispatchUnitToIncidentAsync(
                await GetCustomerIdAsync(cancellationToken), await GetSessionIdAsync(cancellationToken), incidentKey.IncidentId,
                incidentKey.DispatchId,
                ToUnitHandle(unitId), cancellationToken);
            return result.Result.CorrelationId;
        }
        
        /// <summary>
        /// Unlike the other writes, this awaits the gateway call but returns nothing from it, so
        /// callers get no correlation id.
        /// </summary>
        public async Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken)
        {
            await Client.SetMonitorAreasAsync(
                await GetCustomerIdAsync(cancellationToken),
                await GetSessionIdAsync(cancellationToken),
                new MonitorAreas()
                {
                    AreaKeys = monitorAreaKeys
                },
                cancellationToken);
        }

        public async Task<string> GenerateReportNumber(ICadIncidentKey incidentKey,
                                                       CancellationToken cancellationToken)
        {
            // Uses the V2 generate-and-assign endpoint; like the other writes, it returns the
            // request's correlation id, not a report number.
            var result = await Client.GenerateAndAssignIncidentReportNumberV2Async(
                await GetCustomerIdAsync(cancellationToken), await GetSessionIdAsync(cancellationToken), incidentKey.IncidentId,
                incidentKey.DispatchId, cancellationToken);
            return result.Result.CorrelationId;
        }

        //
        // Incident methods
        //

        public async Task<string> CreateIncidentAsync(CreateIncidentRequest request,CancellationToken cancellationToken)
        {
            // A new incident has no key yet, so only the customer and session ids go with the
            // request.
            var result = await Client.CreateIncidentAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken),
                request, cancellationToken);

            return result.Result.CorrelationId;
            
        }

        public async Task<string> UpdateIncidentTypeAsync(ICadIncidentKey incidentKey,
                                                          IncidentTypeUpdate body,
                                                          CancellationToken cancellationToken)
        {
            // Forwards the body unchanged; the order of customer id, session id, IncidentId,
            // DispatchId, then payload repeats in every incident call below.
            var result = await Client.UpdateIncidentTypeAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                body,
                cancellationToken);
            return result.Result.CorrelationId;
        }
        public async Task<string> UpdateIncidentAddressAsync(ICadIncidentKey incidentKey,
                                                             Address body,
                                                             CancellationToken cancellationToken)
        {
            var result = await Client.UpdateIncidentAddressAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                body,
                cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> AddSubjectAsync(ICadIncidentKey incidentKey,
                                                  Subject body,
                                                  CancellationToken cancellationToken)
        {
            // Adding sends no subject id of its own; only update and delete identify the subject
            // separately.
            var result = await Client.AddSubjectAsync(
                await GetCustomerIdAsync(cancellationToken),
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                body, 
                cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> UpdateSubjectAsync(ICadIncidentKey incidentKey,
                                                     Subject body,
                                                     CancellationToken cancellationToken)
        {
            // The subject's own Key is sent as the id of the subject to replace, so body.Key must
            // already be set before calling.
            var result = await Client.UpdateSubjectAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                body.Key,
                body, 
                cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> DeleteSubjectAsync(ICadIncidentKey incidentKey,
                                                     string subjectId,
                                                     CancellationToken cancellationToken)
        {
            // Delete takes the subject id as its own argument and sends no body.
            var result = await Client.DeleteSubjectAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                subjectId,
                cancellationToken);
            return result.Result.CorrelationId;
        }
        public async Task<string> AddVehicleAsync(ICadIncidentKey incidentKey,
                                                  InvolvedVehicle body,
                                                  CancellationToken cancellationToken)
        {
            // Sends the vehicle with no separate id, in the same way AddSubjectAsync handles
            // subjects.
            var result = await Client.AddVehicleAsync(
                await GetCustomerIdAsync(cancellationToken), await GetSessionIdAsync(cancellationToken), incidentKey.IncidentId,
                incidentKey.DispatchId, body, cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> UpdateVehicleAsync(ICadIncidentKey incidentKey,
                                                     InvolvedVehicle body,
                                                     CancellationToken cancellationToken)
        {
            // As with subjects, body.Key names the vehicle to replace, so it must already be set.
            var result = await Client.UpdateVehicleAsync(
                await GetCustomerIdAsync(cancellationToken), 
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                body.Key,
                body, 
                cancellationToken);
            return result.Result.CorrelationId;
        }

        public async Task<string> DeleteVehicleAsync(ICadIncidentKey incidentKey,
                                                     string vehicleId,
                                                     CancellationToken cancellationToken)
        {
            // Like DeleteSubjectAsync, the vehicle id is passed as its own argument and no body is
            // sent.
            var result = await Client.DeleteVehicleAsync(
                await GetCustomerIdAsync(cancellationToken),
                await GetSessionIdAsync(cancellationToken), 
                incidentKey.IncidentId,
                incidentKey.DispatchId, 
                vehicleId, 
                cancellationToken);
            return result.Result.CorrelationId;
        }
    }
}

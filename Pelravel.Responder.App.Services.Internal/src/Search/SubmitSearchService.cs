/*
 * Sends a search built from the user's input form to the gateway and records it locally. The query
 * body is built from the form and a new search client is created. Then, inside the user session,
 * the query is posted, the search is given the response, and it is stored through the search
 * service. On failure the search is told of it, with the gateway's error message when one came
 * back, and the exception is rethrown. Cancellation is swallowed. The form is deactivated whatever
 * the outcome. Helper methods turn a configured destination name into a gateway destination:
 * common query destinations carry the permitted request types, and records destinations carry a
 * mapped entity.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Logging;
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using ISearchClient = Pelravel.Responder.Core.GatewayClients.Generated.Search.ISearchClient;

namespace Pelravel.Responder.App.Services.Internal.Search;

public partial class SubmitSearchService : ISubmitSearchService
{
    private readonly ILogger<ISubmitSearchService> _logger;
    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IFactory<ISearchClient> _searchClientFactory;
    private readonly IUserSessionService _sessionService;
    private readonly ISearchServiceInternal _searchService;
    private readonly ISpecService _specService;
    private readonly ITimeProvider _timeProvider;
    private readonly IPermissionService _permissionService;
    private readonly IFeatureService _featureService;
    private readonly ICadAvailabilityService _cadAvailabilityService;

    public SubmitSearchService(ILogger<ISubmitSearchService> logger, IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IFactory<ISearchClient> searchClientFactory, IUserSessionService sessionService,
        ISearchServiceInternal searchService, ISpecService specService, ITimeProvider timeProvider,
        IPermissionService permissionService, IFeatureService featureService,
        ICadAvailabilityService cadAvailabilityService)
    {
        _logger = logger;
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _searchClientFactory = searchClientFactory;
        _sessionService = sessionService;
        _searchService = searchService;
        _specService = specService;
        _timeProvider = timeProvider;
        _permissionService = permissionService;
        _featureService = featureService;
        _cadAvailabilityService = cadAvailabilityService;
    }

    public async Task SubmitSearchAsync(ISearchInternal search)
    {
        // Every log entry for this submission is written inside a scope tagged with the
        // SubmitSearch operation.
        using (_logger.NewScope(s => s.Operation(SearchOperation.SubmitSearch), true))
        {
            _logger.LogStartOperation("Submitting search");

            QueryV2Body queryBody;
            ISearchClient searchClient;
            try
            {
                // The body is built outside the session call. An error while building it reaches
                // the general catch, which calls NotifySubmitFailure(null) and then rethrows.
                queryBody = CreateSearchQueryBody(search.SearchInputForm);

                // A new client is created from the factory for each submission.
                searchClient = _searchClientFactory.Create();

                await _sessionService.RunInSessionAsync(async token =>
                {
                    var response = await searchClient.PostV2QueryAsync(queryBody, token);

                    // The search is marked successful before it is stored. If AddSearchAsync then
                    // throws, the general catch marks the same search as failed and rethrows.
                    search.NotifySubmitSuccess(response);
                    await _searchService.AddSearchAsync(search);
                }, true);

                // Skipped on cancellation. The OperationCanceledException catch below returns
                // quietly: it does not notify the search, log an end or rethrow, so the caller
                // sees normal completion.
                _logger.LogEndOperationSuccess("Submitted search {queryId}", search.Id);
            }
            catch (OperationCanceledException)
            {
                //Ignore
            }
            catch (ApiException<ErrorResponse> ex)
            {
                // A gateway error response passes its Message to the search, so the reason can be
                // shown before the exception goes on to the caller.
                search.NotifySubmitFailure(ex.Result.Message);
                _logger.LogEndOperationFailure(ex, "Failed to submit search");
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception records a failure with no message.
                search.NotifySubmitFailure(null);
                _logger.LogEndOperationFailure(ex, "Failed to submit search");
                throw;
            }
            finally
            {
                // Runs on success, failure and cancellation, so the form is never left active
                // after this method.
                search.SearchInputForm.Deactivate();
            }
        }
    }


    private QueryV2Body CreateSearchQueryBody(ISearchInputForm searchInputForm)
    {
        // The body builder is called only through the form's InspectWhileActivate, never directly.
        return searchInputForm.InspectWhileActivate(CreateSearchQueryBodyUnsafe);
    }

    /// <summary>
    /// The content is the form's values with a header naming the form, the destinations that the
    /// values select and the CAD incident the search is linked to, if any.
    /// </summary>
    private QueryV2Body CreateSearchQueryBodyUnsafe(ISearchInputForm searchInputForm)
    {
        var content = searchInputForm.ConvertToJson().ToObject<QueryV2Content>() ?? new QueryV2Content();
        content.Header = new QueryV2Header
        {
            SearchInputForm = searchInputForm.Name,
            Destinations = searchInputForm.EvaluateSearchDestinations().Select(LookupAndConvertDestination).ToList(),
            CadIncident = searchInputForm.IncidentKey is { } key
                ? new QueryCadIncident { IncidentId = key.IncidentId, DispatchId = key.DispatchId }
                : null,
        };
        return new QueryV2Body { Content = content };
    }

    private QueryV2Destination LookupAndConvertDestination(string destinationName)
    {
        // The destination is looked up by its configured name in the available spec, then mapped
        // according to its concrete type.
        var destination = _specService.AvailableSpec.SearchDestinations[destinationName];
        return ConvertToQueryDestination(destination);
    }

    private QueryV2Destination ConvertToQueryDestination(ISearchDestination searchDestination)
    {
        // Chooses an overload by runtime type. Any destination type other than common query or
        // records throws ArgumentOutOfRangeException.
        return searchDestination switch
        {
            CQSearchDestination cq => ConvertToQueryDestination(cq),
            RMSSearchDestination rms => ConvertToQueryDestination(rms),
            _ => throw new ArgumentOutOfRangeException(nameof(searchDestination), searchDestination, null)
        };
    }

    private QueryV2Destination ConvertToQueryDestination(CQSearchDestination searchDestination)
    {
        // Only the request types the user is permitted for this destination are sent, not every
        // type the destination supports.
        var acceptedRequestTypes = _permissionService.QueryPermissions.GetPermittedCqRequestTypes(searchDestination);

        return new CommonQueryQueryDestination()
        {
            Destination = searchDestination.Destination,
            RequestTypes = acceptedRequestTypes
        };
    }

    private QueryV2Destination ConvertToQueryDestination(RMSSearchDestination searchDestination)
    {
        // A records destination carries only the entity to query.
        return new RecordsQueryDestination()
        {
            Entity = ConvertToQueryEntity(searchDestination.MasterEntity)
        };
    }

    private RecordsQueryDestinationEntity ConvertToQueryEntity(MasterEntity masterEntity)
    {
        // Incident maps to Calls; the other values map to the member with the same name. Any
        // unlisted value throws ArgumentOutOfRangeException.
        return masterEntity switch
        {
            MasterEntity.Person => RecordsQueryDestinationEntity.Person,
            MasterEntity.Location => RecordsQueryDestinationEntity.Location,
            MasterEntity.Vehicle => RecordsQueryDestinationEntity.Vehicle,
            MasterEntity.Incident => RecordsQueryDestinationEntity.Calls,
            _ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null)
        };
    }
}

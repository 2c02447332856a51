/*
 * Submits a search built from a search input form to the search gateway and records the outcome on
 * the search. SubmitSearchAsync builds the query body while the form is activated, then posts it
 * inside a user session. On success it notifies the search and adds it to the search service.
 * Other failures notify the search and are rethrown, while cancellation is swallowed, and the form
 * is deactivated in every case. The converters turn configured destinations into gateway query
 * destinations: CQ destinations carry the request types the user is permitted, and RMS
 * destinations map their master entity to a records entity.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Search.Services.Internal.Logging;
using Pelravel.Responder.Search.Services.Internal.Models;
using Pelravel.Responder.Search.Services.Models;
using ISearchDestination = Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch.ISearchDestination;

namespace Pelravel.Responder.Search.Services.Internal
{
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

		public SubmitSearchService(ILogger<ISubmitSearchService> logger,
			IDeviceService deviceService,
			IAppInstallInfoService appInstallInfoService,
			IFactory<ISearchClient> searchClientFactory,
			IUserSessionService sessionService,
			ISearchServiceInternal searchService,
			ISpecService specService,
			ITimeProvider timeProvider,
			IPermissionService permissionService,
			IFeatureService featureService)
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
		}

		public async Task SubmitSearchAsync(ISearchInternal search)
		{
			// The scope tags everything logged during submission with the SubmitSearch operation
			// and is disposed when the method exits.
			using var _ = _logger.NewScope(s =>
			{
				s.Operation(SearchOperation.SubmitSearch);
			});
			_logger.LogStartOperation("Submitting search");
			try
			{
				// The body is built before the session call, so an error while building it reaches
				// the general catch and is reported as a failure with no message.
				var queryBody = CreateSearchQueryBody(search.SearchInputForm);
				var searchClient = _searchClientFactory.Create();
				// The session supplies the cancellation token for the post. The post, the success
				// notification and the storing of the search all run inside this callback, so a
				// search is stored only after a response arrives.
				await _sessionService.RunInSessionAsync(async token =>
				{
					var response = await searchClient.PostV2QueryAsync(queryBody, token);
					// Success is recorded on the search before it is added, so the stored search
					// already carries the response.
					search.NotifySubmitSuccess(response);
					await _searchService.AddSearchAsync(search);
				});
				_logger.LogEndOperationSuccess("Submitted search {queryId}", search.Id);
			}
			catch (OperationCanceledException)
			{
			}
			catch (ApiException<ErrorResponse> e)
			{
				// A typed gateway error passes the server's message to the search before logging;
				// rethrowing lets the caller still see the exception.
				search.NotifySubmitFailure(e.Result.Message);
				_logger.LogEndOperationFailure(e, "Failed to submit search");
				throw;
			}
			catch (Exception e)
			{
				// Any other exception notifies the search with no message and is then rethrown.
				search.NotifySubmitFailure(null);
				_logger.LogEndOperationFailure(e, "Failed to submit search");
				throw;
			}
			finally
			{
				// Runs after success, failure or cancellation alike. A cancellation neither
				// notifies the search nor logs an end, so this deactivation is the only step taken
				// for it.
				search.SearchInputForm.Deactivate();
			}
		}

		private QueryV2Body CreateSearchQueryBody(ISearchInputForm searchInputForm)
		{
			// The builder runs through InspectWhileActivate, so the form is active while its
			// values are read; SubmitSearchAsync deactivates it again in its finally block.
			return searchInputForm.InspectWhileActivate(CreateSearchQueryBodyUnsafe);
		}

		private QueryV2Destination LookupAndConvertDestination(string destinationName)
		{
			// The destination name is used as the key into the currently available spec's search
			// destinations.
			var searchDestination = _specService.AvailableSpec.SearchDestinations[destinationName];
			return ConvertToQueryDestination(searchDestination);
		}

		private QueryV2Destination ConvertToQueryDestination(ISearchDestination searchDestination)
		{
			// Dispatches on the runtime type to the typed overloads; any other destination type
			// throws ArgumentOutOfRangeException carrying the value.
			return searchDestination switch
			{
				CQSearchDestination d => ConvertToQueryDestination(d),
				RMSSearchDestination d => ConvertToQueryDestination(d),
				_ => throw new ArgumentOutOfRangeException(nameof(searchDestination), searchDestination, null)
			};
		}

		private QueryV2Destination ConvertToQueryDestination(CQSearchDestination searchDestination)
		{
			// Request types come from the user's query permissions for this destination, not
			// straight from configuration.
			var types = _permissionService.QueryPermissions.GetPermittedCqRequestTypes(searchDestination);
			return new CommonQueryQueryDestination
			{
				Destination = searchDestination.Destination,
				RequestTypes = types
			};
		}

		private QueryV2Destination ConvertToQueryDestination(RMSSearchDestination searchDestination)
		{
			return new RecordsQueryDestination
			{
				Entity = ConvertToQueryEntity(searchDestination.MasterEntity)
			};
		}

		/// <summary>
		/// Unit maps to Organization and EMSIncident maps to Incident; any master entity not listed
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		private RecordsQueryDestinationEntity ConvertToQueryEntity(MasterEntity masterEntity) => masterEntity switch
		{
			MasterEntity.Person => RecordsQueryDestinationEntity.Person,
			MasterEntity.EMSIncident => RecordsQueryDestinationEntity.Incident,
			MasterEntity.Unit => RecordsQueryDestinationEntity.Organization,
			MasterEntity.Vehicle => RecordsQueryDestinationEntity.Vehicle,
			_ => throw new ArgumentOutOfRangeException(nameof(masterEntity), masterEntity, null)
		};
	}
}

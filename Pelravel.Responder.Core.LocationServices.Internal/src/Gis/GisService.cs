/*
 * Runs three GIS address operations against a location gateway client: suggestions for typed text,
 * verification of a chosen suggestion, and reverse lookup from coordinates. Each call builds its
 * gateway request through the extension methods in GisServiceExtensions. It tags the request with
 * the geocoder derived from the agency spec's current data source. It then reduces the reply to a
 * single best result or a suggestion list. Failures are logged and turned into a null or error
 * result instead of being thrown, and cancellation is swallowed, so callers see an empty or null
 * outcome.
 */
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.LocationServices.Internal.Gis
{
    public class GisService : IGisService
    {
        private readonly ILogger<IGisService> _logger;
        private readonly IFactory<ILocationClient> _locationClientFactory;
        private readonly ISpecService _specService;
        private readonly ILocationService _locationService;

        public GisService(
            ILogger<IGisService> logger,
            IFactory<ILocationClient> locationClientFactory,
            ISpecService specService,
            ILocationService locationService)
        {
            _logger = logger;
            _locationClientFactory = locationClientFactory;
            _specService = specService;
            _locationService = locationService;
        }

        /// <summary>
        /// Asks the factory for a client on every access, so each gateway call below uses whatever
        /// Create returns at that moment.
        /// </summary>
        private ILocationClient Client => _locationClientFactory.Create();

        /// <summary>
        /// Null when the spec has no GIS section; the request builders then throw
        /// ArgumentOutOfRangeException, which the catch blocks below log as an error.
        /// </summary>
        public DataSource? CurrentDataSource => _specService.AvailableSpec.Gis?.DataSource;

        public async Task<IGisSuggestedAddressResults> GetSuggestedAddressesAsync(GisAddressRequest request, CancellationToken cancellationToken)
        {
            try
            {
                // Input too short to search skips the gateway and falls through to the empty
                // cancelled result, not an error.
                if (HasValidSuggestInput(request))
                {
                    var addressSuggestRequest = request.ToSuggestRequest(CurrentDataSource, _locationService.GetLastKnownLocation());
                    var suggestedAddresses = await Client.GetSuggestedAddressesAsync(addressSuggestRequest, cancellationToken);

                    // A null reply also falls through to the cancelled result.
                    if (suggestedAddresses != null)
                    {
                        return GisSuggestedAddressResults.FromResults(suggestedAddresses
                            .Select(x => new GisSuggestAddressResult(x))
                            .ToList());
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Encountered exception requesting suggested addresses");
                return GisSuggestedAddressResults.FromError(exception);
            }

            return GisSuggestedAddressResults.FromCancelled();
        }

        /// <summary>
        /// Returns the highest-scoring match that has a location, or null when none qualifies, the
        /// call is cancelled, or the gateway call fails.
        /// </summary>
        public async Task<IGisVerifyAddressResult?> VerifySuggestAddressAsync(IGisSuggestAddressResult suggestAddress, bool useLookupBoundary, string cadAgencyKey, CancellationToken cancellationToken)
        {
            try
            {
                var request = suggestAddress.ToVerifyRequest(useLookupBoundary, CurrentDataSource, cadAgencyKey);
                var address = await Client.GetVerifiedAddressesAsync(request, cancellationToken);
                return address.MostRelevantAddress();
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Encountered exception verifying an address");
            }

            return null;
        }
        
        public async Task<IGisVerifyAddressResult?> LookupAddressForLocationAsync(GisLookupRequest locationRequest, CancellationToken cancellationToken)
        {
            try
            {
                var request = locationRequest.ToLookupRequest(CurrentDataSource);
                var address = await Client.GetAddressesByLocationAsync(request, cancellationToken);
                return address.MostRelevantAddress();
            }
            catch (OperationCanceledException)
            {
                // Do nothing
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Encountered exception looking up an address from a location");
            }

            return null;
        }

        /// <summary>
        /// Accepts text with at least three non-space characters whose first word contains a
        /// letter, or whose remaining words together have three or more characters. For example,
        /// "12 Main" passes by the second rule because "Main" has 4 characters, "12 Ma" fails with
        /// 2, and "Ab" fails the length check.
        /// </summary>
        private bool HasValidSuggestInput(GisAddressRequest request)
        {
            if (request.Address == null)
                return false;

            if (request.Address.Replace(" ", "").Length < 3)
                return false;

            // Only the space character splits words here, and the empty pieces left by repeated
            // spaces are dropped.
            var addressTokens = request.Address.Split(" ").Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if (!addressTokens.Any())
                return false;

            if (HasAnyRequiredCharacter(addressTokens.First()))
                return true;

            return addressTokens.Count > 1 && string.Concat(addressTokens.Skip(1)).Length >= 3;
        }

        private bool HasAnyRequiredCharacter(string str)
        {
            if (string.IsNullOrWhiteSpace(str)) return false;

            // Matches any Unicode letter or combining mark, so a word of digits and punctuation
            // alone never counts.
            Regex rx = new Regex(@"[\p{L}\p{M}]");
            return rx.Matches(str).Count > 0;
        }
    }
}

/*
 * Runs offline suggest, geocode and reverse-geocode requests against one LocatorTask. Every
 * outcome is reported through a callback rather than a return value or an exception. All three
 * request kinds share one cancellation source, so starting any request cancels the one before it
 * and only the newest stays live. Failures are swallowed and reported as an empty suggestion list
 * or a null address.
 */
using Esri.ArcGISRuntime.Tasks.Geocoding;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Offline;

public class OfflineMapGeocoder : IOfflineMapGeocoder
{
    private readonly LocatorTask _locatorTask;
    private readonly object _requestCancellationLock = new();
    /// <summary>
    /// Source for the newest request. It is null when nothing is pending or after Cancel, and it is
    /// only touched under _requestCancellationLock.
    /// </summary>
    private CancellationTokenSource? _requestCancellationSource;

    public OfflineMapGeocoder(LocatorTask locatorTask)
    {
        _locatorTask = locatorTask;
    }

    public async Task GetSuggestedAddressesAsync(GisAddressRequest request, Action<IGisSuggestedAddressResults> successAction)
    {
        try
        {
            var token = NewRequestCancellationToken();
            var results = await _locatorTask.SuggestAsync(request.Address, token);
            // Results that come back after this request was superseded or cancelled are dropped
            // instead of being passed to the callback.
            if (!token.IsCancellationRequested)
            {
                successAction.Invoke(OfflineSuggestResults.FromResults(results));
            }
        }
        catch (OperationCanceledException)
        {
            // A superseded or cancelled request reports nothing.
        }
        catch
        {
            successAction.Invoke(OfflineSuggestResults.FromError());
        }
    }

    public async Task VerifySuggestAddressAsync(
        IGisSuggestAddressResult suggestAddress,
        bool useLookupBoundary,
        Action<IGisVerifyAddressResult?> successAction,
        string? cadAgencyKey = null
    )
    {
        try
        {
            var token = NewRequestCancellationToken();
            // Only suggestions made by this geocoder carry the SuggestResult the locator needs.
            // Any other implementation is answered with null.
            if (suggestAddress is OfflineSuggestResult offlineSuggestResult)
            {
                var result = await _locatorTask.GeocodeAsync(offlineSuggestResult.SuggestResult, token);
                // The first geocode candidate is taken. An empty candidate list is reported as
                // null.
                successAction.Invoke(result.Count == 0 ? null : new OfflineVerifyAddressResult(result[0]));
            }
            else
            {
                successAction.Invoke(null);
            }
        }
        catch
        {
            successAction.Invoke(null);
        }
    }

    public async Task LookupAddressForLocationAsync(GisLookupRequest locationRequest, Action<IGisVerifyAddressResult?> successAction)
    {
        try
        {
            var token = NewRequestCancellationToken();
            var coordinate = new GeoCoordinate(locationRequest.Latitude, locationRequest.Longitude);
            var result = await _locatorTask.ReverseGeocodeAsync(coordinate.ToMapPoint(), token);

            successAction.Invoke(result.Count == 0 ? null : new OfflineVerifyAddressResult(result[0]));
        }
        catch
        {
            successAction.Invoke(null);
        }
    }


    /// <summary>
    /// Cancels the previous source and installs a fresh one inside the same lock, so two requests
    /// started together cannot both stay live.
    /// </summary>
    private CancellationToken NewRequestCancellationToken()
    {
        lock (_requestCancellationLock)
        {
            CancelUnsafe();
            _requestCancellationSource = new CancellationTokenSource();
            return _requestCancellationSource.Token;
        }
    }

    public void Cancel()
    {
        lock (_requestCancellationLock)
        {
            CancelUnsafe();
        }
    }

    /// <summary>
    /// The caller must hold _requestCancellationLock. Afterwards no live source exists until the
    /// next request creates one.
    /// </summary>
    private void CancelUnsafe()
    {
        if (_requestCancellationSource != null)
        {
            _requestCancellationSource.Cancel();
            _requestCancellationSource = null;
        }
    }


    public void Dispose()
    {
        Cancel();
    }
}

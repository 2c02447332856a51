/*
 * The generated location client: location updates and triggers, event notifications and the
 * address suggest, verify and lookup searches. A failure status throws ApiException with the body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Location
{
    public partial class LocationClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ILocationClient
    {
        /// <summary>
        /// Shared by every call in this class; it is stored as given, with no null check, and never
        /// disposed here, so its lifetime stays with the code that created it.
        /// </summary>
        private readonly HttpClient _httpClient;

        public LocationClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Helper for calls that return a body: the error type is object and no list of error
        /// statuses is passed, so no status is mapped to a typed error reply here. The wrapper from
        /// the base send is awaited and only its Result is handed back, and ConfigureAwait(false)
        /// keeps the continuation off any captured synchronization context.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, object>(_httpClient, CreateRequest(method, url, body), cancellationToken).ConfigureAwait(false)).Result;

        /// <summary>
        /// Helper for calls with no reply body; it returns the base task without awaiting it, so
        /// nothing is unwrapped. The three-argument call binds to the base method, not to the
        /// four-argument helper above.
        /// </summary>
        private Task SendAsync(string method, string url, object? body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest(method, url, body), cancellationToken);

        /// <summary>
        /// Each overload without a token forwards CancellationToken.None, so such calls cannot be
        /// cancelled; every method is virtual so a subclass or test double can replace it.
        /// </summary>
        public virtual Task CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);

        public virtual Task CheckLivenessAsync(CancellationToken cancellationToken) => SendAsync("GET", "health/liveness", null, cancellationToken);

        public virtual Task ImmediateLocationRequestAsync(ImmediateLocationRequest body) => ImmediateLocationRequestAsync(body, CancellationToken.None);

        /// <summary>
        /// The POST calls like this one send the model as the JSON body and return no data, so
        /// completion of the task is the only sign of success.
        /// </summary>
        public virtual Task ImmediateLocationRequestAsync(ImmediateLocationRequest body, CancellationToken cancellationToken) =>
            SendAsync("POST", "v1/location/immediate", body, cancellationToken);

        public virtual Task UpdateLocationAsync(LocationUpdate body) => UpdateLocationAsync(body, CancellationToken.None);

        public virtual Task UpdateLocationAsync(LocationUpdate body, CancellationToken cancellationToken) =>
            SendAsync("POST", "v1/location", body, cancellationToken);

        public virtual Task<EventNotification> GetEventNotificationAsync(string eventId) => GetEventNotificationAsync(eventId, CancellationToken.None);

        /// <summary>
        /// The id goes through Escape before it is appended as the final path segment, so what
        /// reaches the URL is Escape's output rather than the raw id; deviceId in the trigger
        /// lookup is handled the same way.
        /// </summary>
        public virtual Task<EventNotification> GetEventNotificationAsync(string eventId, CancellationToken cancellationToken) =>
            SendAsync<EventNotification>("GET", "v1/eventNotifications/" + Escape(eventId), null, cancellationToken);

        public virtual Task AddEventNotificationAsync(EventNotificationRequest body) => AddEventNotificationAsync(body, CancellationToken.None);

        public virtual Task AddEventNotificationAsync(EventNotificationRequest body, CancellationToken cancellationToken) =>
            SendAsync("POST", "v1/eventNotifications", body, cancellationToken);

        public virtual Task<LocationTriggers> GetLocationTriggersAsync(string deviceId) => GetLocationTriggersAsync(deviceId, CancellationToken.None);

        public virtual Task<LocationTriggers> GetLocationTriggersAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<LocationTriggers>("GET", "v1/locationTriggers/" + Escape(deviceId), null, cancellationToken);

        public virtual Task AddLocationTriggersAsync(LocationTriggersRequest body) => AddLocationTriggersAsync(body, CancellationToken.None);

        public virtual Task AddLocationTriggersAsync(LocationTriggersRequest body, CancellationToken cancellationToken) =>
            SendAsync("POST", "v1/locationTriggers", body, cancellationToken);

        public virtual Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest body) => GetSuggestedAddressesAsync(body, CancellationToken.None);

        /// <summary>
        /// The address searches use POST, so their criteria travel in the body rather than in the
        /// URL, and each reply is read as a collection of matches.
        /// </summary>
        public virtual Task<ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<AddressSuggestMatch>>("POST", "v1/addresses/suggest", body, cancellationToken);

        public virtual Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest body) => GetVerifiedAddressesAsync(body, CancellationToken.None);

        public virtual Task<ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<VerifiedAddressMatch>>("POST", "v1/addresses/verify", body, cancellationToken);

        public virtual Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest body) => GetAddressesByLocationAsync(body, CancellationToken.None);

        /// <summary>
        /// A coordinate lookup yields the same VerifiedAddressMatch type as the verify call, so
        /// callers can treat both results alike.
        /// </summary>
        public virtual Task<ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<VerifiedAddressMatch>>("POST", "v1/addresses/lookup", body, cancellationToken);
    }
}

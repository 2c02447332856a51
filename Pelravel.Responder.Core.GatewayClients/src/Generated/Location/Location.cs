namespace Pelravel.Responder.Core.GatewayClients.Generated.Location
{
    #pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
    #pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
    #pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
    #pragma warning disable 1573 // Disable "CS1573: Parameter '...' has no matching param tag in the XML comment for ...
    #pragma warning disable 1591 // Disable "CS1591: Missing XML comment for publicly visible type or member ..."
    #pragma warning disable 8073 // Disable "CS8073: The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
    #pragma warning disable 3016 // Disable "CS3016: Arrays as attribute arguments is not CLS-compliant"
    #pragma warning disable 8603 // Disable "CS8603: Possible null reference return"

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public interface ILocationClient
    {
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync();
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync(System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ImmediateLocationRequestAsync(ImmediateLocationRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ImmediateLocationRequestAsync(ImmediateLocationRequest body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateLocationAsync(LocationUpdate body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task UpdateLocationAsync(LocationUpdate body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EventNotification> GetEventNotificationAsync(string eventId);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EventNotification> GetEventNotificationAsync(string eventId, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AddEventNotificationAsync(EventNotificationRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AddEventNotificationAsync(EventNotificationRequest body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LocationTriggers> GetLocationTriggersAsync(string deviceId);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LocationTriggers> GetLocationTriggersAsync(string deviceId, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AddLocationTriggersAsync(LocationTriggersRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task AddLocationTriggersAsync(LocationTriggersRequest body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AddressSuggestMatch>> GetSuggestedAddressesAsync(AddressSuggestRequest body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VerifiedAddressMatch>> GetVerifiedAddressesAsync(VerifyAddressRequest body, System.Threading.CancellationToken cancellationToken);

        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest body);
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Location.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<VerifiedAddressMatch>> GetAddressesByLocationAsync(LookupRequest body, System.Threading.CancellationToken cancellationToken);

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LocationMark
    {
        [System.Runtime.Serialization.EnumMember(Value = "STREET")]
        STREET = 0,
        [System.Runtime.Serialization.EnumMember(Value = "COMMONPLACE")]
        COMMONPLACE = 1,
        [System.Runtime.Serialization.EnumMember(Value = "ADDRESSPOINT")]
        ADDRESSPOINT = 2,
        [System.Runtime.Serialization.EnumMember(Value = "INTERSECTION")]
        INTERSECTION = 3,
        [System.Runtime.Serialization.EnumMember(Value = "UNKNOWN")]
        UNKNOWN = 4,
    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LocationTriggerTriggerType
    {
        [System.Runtime.Serialization.EnumMember(Value = "connect")]
        Connect = 0,
        [System.Runtime.Serialization.EnumMember(Value = "logout")]
        Logout = 1,
        [System.Runtime.Serialization.EnumMember(Value = "shutdown")]
        Shutdown = 2,
        [System.Runtime.Serialization.EnumMember(Value = "immediate")]
        Immediate = 3,
        [System.Runtime.Serialization.EnumMember(Value = "cadence")]
        Cadence = 4,
        [System.Runtime.Serialization.EnumMember(Value = "distance")]
        Distance = 5,
    }

    #pragma warning restore  1591
    #pragma warning restore  1573
    #pragma warning restore  472
    #pragma warning restore  114
    #pragma warning restore  108
    #pragma warning restore 3016
    #pragma warning restore 8603
    #pragma warning restore 8073
}

namespace Pelravel.Responder.Core.GatewayClients.Generated.Distribution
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
    public interface IDistributionClient
    {
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync();
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync(System.Threading.CancellationToken cancellationToken);

        /// <returns>Returns all messages made available to this device</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId);
        /// <returns>Returns all messages made available to this device</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// New/updated receivable messages for this device since the previously returned start indentifiers
        /// </summary>
        /// <param name="user_start_index">This device's user-scope start identifier. This is a value that was produced the last times that this device called this endpoint, obtained from the 'x_cobalt_catalogue_user_start_index' header</param>
        /// <param name="tenant_start_index">This device's tenant-scope start identifier. This is a value that was produced the last times that this device called this endpoint, obtained from the 'x_cobalt_catalogue_tenant_start_index' header</param>
        /// <returns>Only new/updated messages are returned</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CatalogueSearchItemResponse> GetChangesAsync(string user_start_index, string tenant_start_index, string deviceId, string appInstallId);
        /// <summary>
        /// New/updated receivable messages for this device since the previously returned start indentifiers
        /// </summary>
        /// <param name="user_start_index">This device's user-scope start identifier. This is a value that was produced the last times that this device called this endpoint, obtained from the 'x_cobalt_catalogue_user_start_index' header</param>
        /// <param name="tenant_start_index">This device's tenant-scope start identifier. This is a value that was produced the last times that this device called this endpoint, obtained from the 'x_cobalt_catalogue_tenant_start_index' header</param>
        /// <returns>Only new/updated messages are returned</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CatalogueSearchItemResponse> GetChangesAsync(string user_start_index, string tenant_start_index, string deviceId, string appInstallId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Register an Endpoint that should receive notifications of created and updated Messages.
        /// </summary>
        /// <returns>Successfully subscribed</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody body);
        /// <summary>
        /// Register an Endpoint that should receive notifications of created and updated Messages.
        /// </summary>
        /// <returns>Successfully subscribed</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Distribution.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token);
        System.Threading.Tasks.Task<EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId);
        System.Threading.Tasks.Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFile> GetEvidenceFileAsync(System.Guid attachmentId);
        System.Threading.Tasks.Task<EvidenceFile> GetEvidenceFileAsync(System.Guid attachmentId, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body);
        System.Threading.Tasks.Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body, System.Threading.CancellationToken cancellationToken);


    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum Type
    {
        [System.Runtime.Serialization.EnumMember(Value = "DOCUMENT")]
        DOCUMENT = 0,
        [System.Runtime.Serialization.EnumMember(Value = "SEARCH_RESULT")]
        SEARCH_RESULT = 1,
        [System.Runtime.Serialization.EnumMember(Value = "SPEC")]
        SPEC = 2,
        [System.Runtime.Serialization.EnumMember(Value = "PICKLIST")]
        PICKLIST = 3,
        [System.Runtime.Serialization.EnumMember(Value = "QUERY")]
        QUERY = 4,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_CURRENT_SESSION")]
        CAD_CURRENT_SESSION = 5,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_ERROR")]
        CAD_ERROR = 6,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_INCIDENT_DETAILS")]
        CAD_INCIDENT_DETAILS = 7,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_FULL_INCIDENT_DETAILS")]
        CAD_FULL_INCIDENT_DETAILS = 8,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_UNIT_DETAILS")]
        CAD_UNIT_DETAILS = 9,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_INCIDENT_SUMMARY")]
        CAD_INCIDENT_SUMMARY = 10,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_UNIT_SUMMARY")]
        CAD_UNIT_SUMMARY = 11,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_SUCCESS")]
        CAD_SUCCESS = 12,
        [System.Runtime.Serialization.EnumMember(Value = "LOCATION_TRIGGER_POLICY")]
        LOCATION_TRIGGER_POLICY = 13,
        [System.Runtime.Serialization.EnumMember(Value = "LOCATION_IMMEDIATE_REQUEST")]
        LOCATION_IMMEDIATE_REQUEST = 14,
        [System.Runtime.Serialization.EnumMember(Value = "NOTE")]
        NOTE = 15,
        [System.Runtime.Serialization.EnumMember(Value = "QUERYV2")]
        QUERYV2 = 16,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_CONFIGURATION")]
        CAD_CONFIGURATION = 17,
        [System.Runtime.Serialization.EnumMember(Value = "CAD_STATUS_CHANGE")]
        CAD_STATUS_CHANGE = 18,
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

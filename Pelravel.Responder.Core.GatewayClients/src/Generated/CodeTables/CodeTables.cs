namespace Pelravel.Responder.Core.GatewayClients.Generated.CodeTables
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
    public interface ICodeTablesClient
    {
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync();
        /// <summary>
        /// Health check
        /// </summary>
        /// <returns>The service status was returned.</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CheckLivenessAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get and unpack a specific code table
        /// </summary>
        /// <param name="codetableId">Value of codeTableId in requested CodeTable</param>
        /// <returns>Content available</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CodeTable> GetCodeTableAsync(string codetableId, string tenantId);
        /// <summary>
        /// Get and unpack a specific code table
        /// </summary>
        /// <param name="codetableId">Value of codeTableId in requested CodeTable</param>
        /// <returns>Content available</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<CodeTable> GetCodeTableAsync(string codetableId, string tenantId, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get and unpack a set of code tables corresponding to the codeTableIds in the body
        /// </summary>
        /// <returns>Successfully returned a set of code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, System.Collections.Generic.IEnumerable<string> body);
        /// <summary>
        /// Get and unpack a set of code tables corresponding to the codeTableIds in the body
        /// </summary>
        /// <returns>Successfully returned a set of code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, System.Collections.Generic.IEnumerable<string> body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Check for new or updated code tables in all tenants and notify each subscriber of the new code table(s)
        /// </summary>
        /// <returns>Notify of new code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> NotifyAllTenantsAsync();
        /// <summary>
        /// Check for new or updated code tables in all tenants and notify each subscriber of the new code table(s)
        /// </summary>
        /// <returns>Notify of new code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> NotifyAllTenantsAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Check for new or updated code tables in a tenant and notify each subscriber of the new code table(s)
        /// </summary>
        /// <returns>Notify of new code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> NotifyTenantAsync(string tenantId);
        /// <summary>
        /// Check for new or updated code tables in a tenant and notify each subscriber of the new code table(s)
        /// </summary>
        /// <returns>Notify of new code tables</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.CodeTables.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<string>> NotifyTenantAsync(string tenantId, System.Threading.CancellationToken cancellationToken);

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum CodeTableLevel
    {
        [System.Runtime.Serialization.EnumMember(Value = "Global")]
        Global = 0,
        [System.Runtime.Serialization.EnumMember(Value = "National")]
        National = 1,
        [System.Runtime.Serialization.EnumMember(Value = "State")]
        State = 2,
        [System.Runtime.Serialization.EnumMember(Value = "Host")]
        Host = 3,
        [System.Runtime.Serialization.EnumMember(Value = "Tenant")]
        Tenant = 4,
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

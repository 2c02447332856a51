namespace Pelravel.Responder.Core.GatewayClients.Generated.Evidence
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
    public interface IEvidenceClient
    {
        /// <param name="body">Binary content of the evidence attachment</param>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, System.DateTimeOffset timestamp, byte[] body);
        /// <param name="body">Binary content of the evidence attachment</param>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        [System.Obsolete]
        System.Threading.Tasks.Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, System.DateTimeOffset timestamp, byte[] body, System.Threading.CancellationToken cancellationToken);

        /// <param name="body">Payload containing parameters for the file upload</param>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto body);
        /// <param name="body">Payload containing parameters for the file upload</param>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Complete a file upload that was initiated with the InitiateFileUpload API
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CompleteFileUploadAsync(string id, FileCompleteDto body);
        /// <summary>
        /// Complete a file upload that was initiated with the InitiateFileUpload API
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CompleteFileUploadAsync(string id, FileCompleteDto body, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Cancel a file upload that was initiated with the InitiateFileUpload API
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CancelFileUploadAsync(string id);
        /// <summary>
        /// Cancel a file upload that was initiated with the InitiateFileUpload API
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task CancelFileUploadAsync(string id, System.Threading.CancellationToken cancellationToken);

        /// <returns>success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EvidenceFileDto> FetchFileMetadataAsync(string id);
        /// <returns>success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<EvidenceFileDto> FetchFileMetadataAsync(string id, System.Threading.CancellationToken cancellationToken);

        /// <returns>success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ContentLinkDto> FetchFileContentLinkAsync(string id);
        /// <returns>success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ContentLinkDto> FetchFileContentLinkAsync(string id, System.Threading.CancellationToken cancellationToken);

        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension);
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Get status of Chain of Custody by Attachment ID
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id);
        /// <summary>
        /// Get status of Chain of Custody by Attachment ID
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="Pelravel.Responder.Core.GatewayClients.Generated.Evidence.ApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency);
        System.Threading.Tasks.Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency);
        System.Threading.Tasks.Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension);
        System.Threading.Tasks.Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency);
        System.Threading.Tasks.Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency);
        System.Threading.Tasks.Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body);
        System.Threading.Tasks.Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id);
        System.Threading.Tasks.Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id, System.Threading.CancellationToken cancellationToken);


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

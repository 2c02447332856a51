namespace Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers;


[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.2.0.0 (NJsonSchema v11.1.0.0 (Newtonsoft.Json v13.0.0.0))")]
public interface ISerialNumbersClient
{
    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task LivenessGetAsync();

    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task LivenessGetAsync(System.Threading.CancellationToken cancellationToken);

    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync();

    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync(System.Threading.CancellationToken cancellationToken);

    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<SerialNumbersResponse> RequestSerialNumbersAsync(SerialNumbersRequest body);

    /// <returns>A successful Response</returns>
    /// <exception cref="SerialNumbersException">A server side error occurred.</exception>
    System.Threading.Tasks.Task<SerialNumbersResponse> RequestSerialNumbersAsync(SerialNumbersRequest body, System.Threading.CancellationToken cancellationToken);
}

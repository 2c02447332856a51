/*
 * The camera client's primary HTTP handler: it accepts the server certificate without
 * validating it.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class NoCertificateValidationHttpClientHandler : HttpClientHandler
{
    public NoCertificateValidationHttpClientHandler()
    {
        ServerCertificateCustomValidationCallback = DangerousAcceptAnyServerCertificateValidator;
    }
}

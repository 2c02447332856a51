/*
 * Holds the host or service URL to connect to, plus an optional password kept in a private field
 * and read only through GetPassword.
 */
namespace Pelravel.Responder.Core.Camera.Services
{
    public struct CameraConnectionRequest
    {
        private readonly string? _password;

        public CameraConnectionRequest(string hostOrServiceUrl, string? password = null)
        {
            _password = password;
            HostOrServiceUrl = hostOrServiceUrl;
        }

        /// <summary>
        /// A default-constructed struct leaves this null despite the non-nullable type.
        /// </summary>
        public string HostOrServiceUrl { get; }

        public string? GetPassword() => _password;
    }
}

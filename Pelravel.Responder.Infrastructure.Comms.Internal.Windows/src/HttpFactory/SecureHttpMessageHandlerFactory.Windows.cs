/*
 * Builds a new SocketsHttpHandler on each Create call. Its TLS is limited to versions 1.2 and 1.3,
 * encryption is required, and responses are decompressed with every method the handler supports.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Windows.HttpFactory;

public class SecureHttpMessageHandlerFactory : IFactory<HttpMessageHandler> {
    /// <summary>
    /// Flags combined with OR. EnabledSslProtocols accepts either version and nothing else.
    /// </summary>
    private static readonly SslProtocols s_secureProtocols = 
        SslProtocols.Tls12 |
        SslProtocols.Tls13;
    
    private static readonly TlsCipherSuite[] s_secureTls12Suites = [
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384,
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_256_GCM_SHA384,
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_128_GCM_SHA256,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_256_GCM_SHA384,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_128_GCM_SHA256,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_256_CCM,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_128_CCM,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_256_CCM_8,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_128_CCM_8,
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA384,
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA256,
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_256_CBC_SHA
    ];
    
    private static readonly TlsCipherSuite[] s_secureTls13Suites = [
        TlsCipherSuite.TLS_ECDHE_RSA_WITH_AES_128_CBC_SHA,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA384,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA256,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_256_CBC_SHA,
        TlsCipherSuite.TLS_ECDHE_ECDSA_WITH_AES_128_CBC_SHA
    ];
    
    /// <summary>
    /// LINQ Union runs lazily and yields each distinct suite once, starting with the TLS 1.2 list.
    /// </summary>
    private static readonly IEnumerable<TlsCipherSuite> s_secureTlsSuites = 
        s_secureTls12Suites.Union(s_secureTls13Suites);
    
    public HttpMessageHandler Create() {
        return new SocketsHttpHandler() {
            SslOptions = new SslClientAuthenticationOptions {
                EnabledSslProtocols = s_secureProtocols,
                
                EncryptionPolicy = EncryptionPolicy.RequireEncryption,
            },
            
            AutomaticDecompression = global::System.Net.DecompressionMethods.All
        };
    }
}

/*
 * Responder exception type whose only state is a read-only flag, fixed at construction, telling
 * catchers whether domain-join DPAPI setup is required.
 */
using Pelravel.Responder.Infrastructure.Util.Exceptions;

namespace Pelravel.Responder.Infrastructure.Storage
{
    public class EncryptionSetupException : ResponderException
    {
        public EncryptionSetupException(bool isDomainJoinDpapiSetupRequired)
        {
            IsDomainJoinDPAPISetupRequired = isDomainJoinDpapiSetupRequired;
        }

        public bool IsDomainJoinDPAPISetupRequired { get; }
    }
}

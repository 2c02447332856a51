/*
 * Finds the signed-in user's CAD agency by matching the user's agency against the codesPath
 * attribute of entries in the trusted agencies code table. The agency key, agency type key and
 * customer id all come from that one matched code. The code is read either from the table the
 * service returns at call time (synchronous methods) or from an awaited fetch (async methods).
 * Both paths share GetAgencyCode, which logs a warning and returns null when the user, the table
 * or a matching entry is missing, so every public lookup returns null in those cases.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services
{
    public class CadIdentityService : ICadIdentityService
    {
        private const string TrustedAgenciesCodeTable = "cad.trustedAgencies";
        private readonly ILogger<CadIdentityService> _logger;
        private readonly IDeviceService _deviceService;
        private readonly ICodeTableService _codeTableService;
        private readonly IIdentitySource _identitySource;

        public CadIdentityService(
            ILogger<CadIdentityService> logger,
            IDeviceService deviceService,
            ICodeTableService codeTableService,
            IIdentitySource identitySource)
        {
            _logger = logger;
            _deviceService = deviceService;
            _codeTableService = codeTableService;
            _identitySource = identitySource;
        }

        /// <summary>
        /// Both values are read from the identity and device services on each access, not cached.
        /// </summary>
        public string UserName => _identitySource.User.Username;
        public string DeviceId => _deviceService.DeviceInfo.Id;

        /// <summary>
        /// Async counterpart of GetUnitAgencyKey: it awaits the table before matching, then returns
        /// the matched code's Id or null.
        /// </summary>
        public async Task<string> GetUnitAgencyKeyAsync(CancellationToken cancellationToken)
        {
            Code code = await GetAgencyCodeAsync(cancellationToken);
            return code?.Id;
        }

        public string GetUnitAgencyKey()
        {
            Code code = GetTrustedAgencyCode();

            return code?.Id;
        }

        public string GetUnitAgencyTypeKey()
        {
            Code code = GetTrustedAgencyCode();
            return code?.GetAgencyTypeKey();
        }

        /// <summary>
        /// The customer id is the customerId attribute of the matched agency code, and it is only
        /// offered through the async path.
        /// </summary>
        public async Task<string> GetCustomerIdAsync(CancellationToken cancellationToken)
        {
            Code code = await GetAgencyCodeAsync(cancellationToken);

            return code?.GetAttributeValue("customerId");
        }

        private async Task<Code> GetAgencyCodeAsync(CancellationToken cancellationToken)
        {
            CodeTable trustedAgenciesCodeTable = await GetCodeTableAsync(TrustedAgenciesCodeTable, cancellationToken);

            return GetAgencyCode(trustedAgenciesCodeTable);
        }

        private Code GetAgencyCode(CodeTable trustedAgenciesCodeTable)
        {
            // The user is checked first, so a missing user is reported even when the table is also
            // absent.
            if (_identitySource.User == null)
            {
                _logger.LogWarning("Unabled to get CAD agency code: user not known");
                return null;
            }
            if (trustedAgenciesCodeTable == null)
            {
                _logger.LogWarning("Unable to get CAD agency code: cad.trustedAgencies code table not found");
                return null;
            }

            string agencyName = _identitySource.User.Agency;
            // Matches an entry whose codesPath attribute equals the user's agency. For example, a
            // user whose Agency is "North" gets the entry with a codesPath attribute of "North".
            // The comparison is exact and case-sensitive.
            Code agencyCode = trustedAgenciesCodeTable.GetCode(y => y.Name.Equals("codesPath") && y.Value.Equals(agencyName));
            if (agencyCode == null)
            {
                _logger.LogWarning("Unable to get CAD agency code: no code found where codesPath equals {AgencyName}", agencyName);
            }

            return agencyCode;
        }

        private Task<CodeTable> GetCodeTableAsync(string name, CancellationToken cancellationToken)
        {
            return _codeTableService.GetCodeTableAsync(name, cancellationToken);
        }

        /// <summary>
        /// Synchronous path: it takes whatever GetCodeTable returns at call time, without awaiting
        /// a fetch, and then applies the same matching.
        /// </summary>
        private Code GetTrustedAgencyCode()
        {
            CodeTable trustedAgenciesCodeTable = _codeTableService.GetCodeTable(TrustedAgenciesCodeTable);

            return GetAgencyCode(trustedAgenciesCodeTable);
        }
    }
}

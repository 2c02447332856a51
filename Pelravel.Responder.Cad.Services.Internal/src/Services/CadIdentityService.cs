/*
 * Resolves the signed-in user's agency to an entry in the "cad.trustedAgencies" code table. It
 * exposes that entry's Id as the unit agency key and its "customerId" attribute as the customer
 * id. The synchronous and asynchronous paths load the table differently but share one matching
 * rule in GetAgencyCode. User name and device id are read straight from the identity and device
 * services.
 */
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public class CadIdentityService : ICadIdentityService
{
    /// <summary>
    /// Both the synchronous and asynchronous lookups read this same table.
    /// </summary>
    private const string TrustedAgenciesCodeTable = "cad.trustedAgencies";
    private readonly IDeviceService _deviceService;
    private readonly ICodeTableService _codeTableService;
    private readonly IIdentitySource _identitySource;

    public CadIdentityService(IDeviceService deviceService, ICodeTableService codeTableService, IIdentitySource identitySource)
    {
        _deviceService = deviceService;
        _codeTableService = codeTableService;
        _identitySource = identitySource;
    }

    /// <summary>
    /// Read on every access from the current identity, so it is never cached here.
    /// </summary>
    public string UserName => _identitySource.User.Username;

    public string DeviceId => _deviceService.Device.Id;

    public async Task<string> GetUnitAgencyKeyAsync(CancellationToken cancellationToken)
    {
        Code agencyCode = await GetAgencyCodeAsync(cancellationToken);
        // Null when the table cannot be loaded or no entry matches the user's agency.
        return agencyCode?.Id;
    }

    /// <summary>
    /// Synchronous counterpart of GetUnitAgencyKeyAsync; it loads the table through GetCodeTable
    /// and applies the same match.
    /// </summary>
    public string GetUnitAgencyKey()
    {
        CodeTable trustedAgenciesCodeTable = _codeTableService.GetCodeTable(TrustedAgenciesCodeTable);
        Code agencyCode = GetAgencyCode(trustedAgenciesCodeTable);
        return agencyCode?.Id;
    }

    public async Task<string> GetCustomerIdAsync(CancellationToken cancellationToken)
    {
        Code agencyCode = await GetAgencyCodeAsync(cancellationToken);
        // A missing agency entry yields null without looking up any attribute.
        return agencyCode?.GetAttributeValue("customerId");
    }

    private async Task<Code> GetAgencyCodeAsync(CancellationToken cancellationToken)
    {
        CodeTable trustedAgenciesCodeTable = await GetCodeTableAsync(TrustedAgenciesCodeTable, cancellationToken);
        return GetAgencyCode(trustedAgenciesCodeTable);
    }

    /// <summary>
    /// A code matches when it has an item whose Name equals "codesPath" and whose Value equals the
    /// user's agency, using exact Equals comparisons. A null table short-circuits to null instead
    /// of being searched.
    /// </summary>
    private Code GetAgencyCode(CodeTable trustedAgenciesCodeTable)
    {
        string agencyName = _identitySource.User.Agency;
        return trustedAgenciesCodeTable?.GetCode(y =>
            y.Name.Equals("codesPath") && y.Value.Equals(agencyName));
    }

    private Task<CodeTable> GetCodeTableAsync(string name, CancellationToken cancellationToken)
    {
        return _codeTableService.GetCodeTableAsync(name, cancellationToken);
    }
}

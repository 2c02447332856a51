/*
 * Keeps local code tables in step with gateway distribution changes for the current user's agency.
 * A shared base class drives the work: it keys change notices and downloaded tables through the
 * two ExtractKey overrides, then calls the batch or single download, and passes each result to
 * UpdateModelAsync, which converts and stores it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Distribution;

public class CodeTablesDistributionChangeProcessor
    : BaseKeyedBatchedDownloadDistributionChangeProcessor<string, CodeTable>
{
    private readonly IIdentitySource _identitySource;
    private readonly IFactory<ICodeTablesClient> _codeTablesClientFactory;
    private readonly ICodeTableService _codeTablesService;

    public CodeTablesDistributionChangeProcessor(
        ILogger<CodeTablesDistributionChangeProcessor> logger,
        IIdentitySource identitySource,
        IFactory<ICodeTablesClient> codeTablesClientFactory,
        ICodeTableService codeTablesService)
        : base(
            logger,
            ResourceType.CodeTable,
            ItemType.CodeTable,
            maxBatchDownloadSize: 20,
            minBatchDownloadSize: 2)
    {
        _identitySource = identitySource;
        _codeTablesClientFactory = codeTablesClientFactory;
        _codeTablesService = codeTablesService;
    }

    /// <summary>
    /// Read again on every access, so each download uses the user's agency at that moment.
    /// </summary>
    private string Agency => _identitySource.User.Agency;
    /// <summary>
    /// Every access calls Create, so each download gets its own client from the factory.
    /// </summary>
    private ICodeTablesClient Client => _codeTablesClientFactory.Create();

    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    protected override async Task<IEnumerable<CodeTable>> DownloadDtoBatchAsync(
        IReadOnlyCollection<string> codeTableIds,
        CancellationToken cancellationToken)
    {
        // This batch call takes the agency first, while the single-table call below takes the id
        // first.
        return await Client.GetCodeTablesAsync(Agency, codeTableIds, cancellationToken);
    }

    protected override Task<CodeTable> DownloadDtoAsync(
        string codeTableId,
        CancellationToken cancellationToken)
    {
        return Client.GetCodeTableAsync(codeTableId, Agency, cancellationToken);
    }

    protected override Task UpdateModelAsync(
        string key,
        CodeTable codeTableDto,
        DateTimeOffset? expiryDate,
        CancellationToken cancellationToken)
    {
        var configurationCodeTable = codeTableDto.ToConfigurationCodeTable();
        return _codeTablesService.AddCodeTableAsync(configurationCodeTable);
    }

    protected override string ExtractKey(ChangeDetails details) =>
        details.GetAdditionalPropertyString("codeTableId");

    /// <summary>
    /// Keys agree only when a table's Name equals the codeTableId its change notice carried.
    /// </summary>
    protected override string ExtractKey(CodeTable dto) => dto.Name;
}

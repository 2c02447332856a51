/*
 * Keeps the stored code tables in step with distribution changes by working inside the keyed,
 * batched download flow of its base class. Change notices give a key through the "codeTableId"
 * property. Downloaded gateway DTOs give a key through their Name. Tables are fetched for the
 * current user's agency, either as a batch or one at a time. Each DTO is mapped with AutoMapper
 * into the shared CodeTable model, together with its codes and attributes, and then passed to the
 * code table service. Delete notices complete without touching storage.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.CodeTables;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Distribution;

public class CodeTablesDistributionChangeProcessor : BaseKeyedBatchedDownloadDistributionChangeProcessor<string, CodeTable>
{
    private readonly IIdentitySource _identitySource;
    private readonly IFactory<ICodeTablesClient> _codeTablesClientFactory;
    private readonly ICodeTableService _codeTablesService;
    private readonly IMapper _mapper;

    public CodeTablesDistributionChangeProcessor(ILogger<CodeTablesDistributionChangeProcessor> logger,
                                                 IIdentitySource identitySource,
                                                 IFactory<ICodeTablesClient> codeTablesClientFactory,
                                                 ICodeTableService codeTablesService)
        : base(logger, ResourceType.CodeTable, ItemType.ConfigurationCodeTables, 20, 2)
    {
        _identitySource = identitySource;
        _codeTablesClientFactory = codeTablesClientFactory;
        _codeTablesService = codeTablesService;
        // Static field initialisers run before any instance constructor, so _mapperConfig is
        // always built by this point, even though it is declared further down. Each processor gets
        // its own mapper from that one shared configuration.
        _mapper = _mapperConfig.CreateMapper();
    }

    /// <summary>
    /// Read from the identity source on every access, so each download uses the agency of whoever
    /// is the user at that moment.
    /// </summary>
    private string Agency => _identitySource.User.Agency;
    /// <summary>
    /// The factory is called on every access, so each download call works with a newly created
    /// client.
    /// </summary>
    private ICodeTablesClient Client => _codeTablesClientFactory.Create();

    /// <summary>
    /// Holds only the three gateway-to-model maps. A gateway type with no map here cannot be mapped
    /// by _mapper.
    /// </summary>
    private static readonly MapperConfiguration _mapperConfig = new(cfg =>
                                                                    {
                                                                        cfg.CreateMap<CodeTable, Models.Shared.CodeTable.CodeTable>();
                                                                        cfg.CreateMap<Code, Models.Shared.CodeTable.Code>();
                                                                        cfg.CreateMap<GatewayClients.Generated.CodeTables.Attribute, Models.Shared.CodeTable.CodeAttribute>();
                                                                    });

    /// <summary>
    /// Deletion notices leave the stored code tables unchanged. The returned task is already
    /// complete.
    /// </summary>
    protected override Task DeleteModelAsync(string key, CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    protected override async Task<IEnumerable<CodeTable>> DownloadDtoBatchAsync(IReadOnlyCollection<string> codeTableIds,
                                                                                CancellationToken cancellationToken)
    {
        // The batch call takes the agency before the IDs. The single call below takes it after the
        // ID, so the two orders differ.
        return await Client.GetCodeTablesAsync(Agency, codeTableIds, cancellationToken);
    }

    protected override Task<CodeTable> DownloadDtoAsync(string codeTableId, CancellationToken cancellationToken)
    {
        return Client.GetCodeTableAsync(codeTableId, Agency, cancellationToken);
    }

    protected override Task UpdateModelAsync(string key, CodeTable codeTableDto, DateTimeOffset? expiryDate, CancellationToken cancellationToken)
    {
        // Nested Code and Attribute items are mapped through their own entries in _mapperConfig.
        Models.Shared.CodeTable.CodeTable codeTable = _mapper.Map<Models.Shared.CodeTable.CodeTable>(codeTableDto);

        return _codeTablesService.AddCodeTableAsync(codeTable);
    }

    protected override string ExtractKey(ChangeDetails details)
    {
        return details.GetAdditionalPropertyString("codeTableId");
    }

    protected override string ExtractKey(CodeTable dto)
    {
        return dto.Name;
    }
}

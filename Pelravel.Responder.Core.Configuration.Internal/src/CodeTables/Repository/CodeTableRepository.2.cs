using System;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;

public class CodeTableRepository
    : BaseCollectionRepositoryUpgradable<CodeTable>
    , ICodeTableRepository
{
    private static readonly Version s_currentVersion = new(2, 0, 0, 0);
    private static readonly Version s_noCadIdVersion = new(1, 0, 0, 0);

    public CodeTableRepository(
        IObjectDatabase database,
        ILogger<CodeTableRepository> logger)
        : base(RepositoryScope.ReadWrite, database, logger,
               ItemType.ConfigurationCodeTables,
               "Configuration",
               "CodeTables")
    {
    }

    protected override string GetId(CodeTable codeTable)
    {
        return codeTable.Name;
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<CodeTable> builder)
    {
        builder.SetupCurrent(s_currentVersion);

        builder.SetupObjectUpgrade<CodeTable>(s_noCadIdVersion, UpgradeFromNoCadId);
    }

    private CodeTable UpgradeFromNoCadId(CodeTable codeTable)
    {
        // Works in place: a code with Id "A1" ends up with CadId "A1". The same instance is
        // returned.
        codeTable.Codes.ForEach(x => x.CadId = x.Id);

        return codeTable;
    }
}

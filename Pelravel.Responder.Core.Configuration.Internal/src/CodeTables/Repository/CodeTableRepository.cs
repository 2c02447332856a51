/*
 * Stores code tables in the Configuration/CodeTables collection of the object database, keyed by
 * table name, through a versioned base repository. The current version is 2. Objects registered at
 * version 1 pass through an upgrade that copies each code's Id into its CadId.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Scope = Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;

public class CodeTableRepository(
    IObjectDatabase database,
    ILogger<CodeTableRepository> logger)
    : BaseCollectionRepositoryUpgradable<CodeTable>(
        RepositoryScope.Agency,
        database,
        logger,
        Scope.ItemType.CodeTable,
        "Configuration",
        "CodeTables"),
        ICodeTableRepository
{
    private static readonly Version s_currentVersion = new(2, 0, 0, 0);
    private static readonly Version s_noCadIdVersion = new(1, 0, 0, 0);
    
    
    /// <summary>
    /// The table name serves as the item ID.
    /// </summary>
    protected override string GetId(CodeTable codeTable) => codeTable.Name;
    
    protected override void ConfigureUpgrades(IUpgradeBuilder<CodeTable> builder)
    {
        builder.SetupCurrent(s_currentVersion);

        builder.SetupObjectUpgrade<CodeTable>(s_noCadIdVersion, UpgradeFromNoCadId);

    }

    private CodeTable UpgradeFromNoCadId(CodeTable codeTable)
    {
        // Mutates the codes in place; for example, a code with Id X ends up with CadId X, and the
        // same table instance is returned.
        codeTable.Codes.ForEach(x =>
        {
            x.CadId = x.Id;
        });
        return codeTable;
    }


}

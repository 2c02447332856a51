/*
 * Stores the signed-in user's saved tokens in user-in-agency scope. ConfigureUpgrades marks version 2
 * as current and registers UpgradeV1 as the step that brings version 1 records up to it, filling
 * the fields those records lack.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Core.Login.Internal.Models.Tokens;

public class UserTokensRepository : BaseItemRepositoryUpgradable<SavedUserTokens>, IUserTokensRepository
{
	private static readonly Version s_v2 = new(2, 0, 0, 0);
	private static readonly Version s_v1 = new(1, 0, 0, 0);

	public UserTokensRepository(IObjectDatabase database, ILogger<UserTokensRepository> logger)
            : base(RepositoryScope.UserInAgency,
                   database,
                   logger,
                   ItemType.UserTokens,
                   "Core",
                   "UserTokens")
    {
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedUserTokens> builder)
    {
        builder.SetupCurrent(s_v2);

        // v1->v2  Adds CorrelationId 
        builder.SetupObjectUpgrade<SavedUserTokens>(s_v1, UpgradeV1);
    }

    /// <summary>
    /// Gives the old record a fresh random correlation id and logs it together with the
    /// authentication time, so the upgraded record can be traced. The record is changed in place
    /// and returned.
    /// </summary>
    private SavedUserTokens UpgradeV1(SavedUserTokens tokens)
    {
        var correlationId = Guid.NewGuid().ToString();
        Logger.LogInformation("Upgrading saved user tokens {tokenCorrelationId}, authenticationTime: {tokenAuthenticationTime}", correlationId, tokens.AuthenticationTime);
            
        tokens.CorrelationId = correlationId;
        tokens.ReceivedTime = tokens.AuthenticationTime; // Approximate the received time

        return tokens;
    }
}

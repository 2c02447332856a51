/*
 * Keeps the user's tokens as one item in secure scope, marks version 2 as current and registers an
 * upgrade for items stored at version 1.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Core.Login.Internal.Models.Tokens;

public class UserTokensRepository : BaseItemRepositoryUpgradable<SavedUserTokens>, IUserTokensRepository
{
    private static readonly Version s_v2 = new Version(2, 0, 0, 0);
    private static readonly Version s_v1 = new Version(1, 0, 0, 0);

    public UserTokensRepository(
        IObjectDatabase database,
        ILogger<UserTokensRepository> logger)
        : base(RepositoryScope.Secure, database, logger, ItemType.UserTokens, "Core", "UserTokens")
    {
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedUserTokens> builder)
    {
        builder.SetupCurrent(s_v2);

        builder.SetupObjectUpgrade<SavedUserTokens>(s_v1, UpgradeV1);
    }

    /// <summary>
    /// Gives the upgraded record a new random correlation id and copies AuthenticationTime into
    /// ReceivedTime, so an AuthenticationTime of T gives a ReceivedTime of T. The same object is
    /// changed and returned, and the new id is logged.
    /// </summary>
    private SavedUserTokens UpgradeV1(SavedUserTokens tokens)
    {
        string correlationId = Guid.NewGuid().ToString();

        Logger.LogInformation(
            "Upgrading saved user tokens {tokenCorrelationId}, authenticationTime: {tokenAuthenticationTime}",
            correlationId, tokens.AuthenticationTime);

        tokens.CorrelationId = correlationId;
        tokens.ReceivedTime = tokens.AuthenticationTime;
        return tokens;
    }
}

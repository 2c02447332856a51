/*
 * Read-only access to two nullable index strings, one for users and one for tenants.
 */
namespace Pelravel.Responder.Core.Distribution.Services
{
    public interface IDistributionLatestIndexService
    {
        #region Public Properties
        string? LatestUserIndex { get; }

        string? LatestTenantIndex { get; }
        #endregion
    }
}

/*
 * Contract for a store of the latest user and tokens, itself an identity source, which can replace
 * that pair or clear it.
 */
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Storage;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo
{
    public interface ILatestUserInfoService : IIdentitySource
    {
        Task UpdateAsync(IUser user, IUserTokens userTokens);
        Task ClearAsync();
    }
}

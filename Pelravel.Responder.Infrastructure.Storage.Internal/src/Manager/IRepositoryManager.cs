/*
 * Declares asynchronous load and unload operations for four repository scopes: global, agency,
 * user-only, and user within an agency.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Manager
{
    public interface IRepositoryManager
    {
        Task LoadGlobalRepository();

        Task UnloadGlobalRepository();

        Task LoadAgencyRepository(string agency);

        Task UnloadAgencyRepository();

        Task LoadUserOnlyRepository(string user);

        Task UnloadUserOnlyRepository();

        /// <summary>
        /// Takes both agency and user keys; unload calls take none.
        /// </summary>
        Task LoadUserInAgencyRepository(string agency, string user);

        Task UnloadUserInAgencyRepository();
    }
}

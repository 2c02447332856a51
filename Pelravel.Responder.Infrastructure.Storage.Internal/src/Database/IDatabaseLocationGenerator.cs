/*
 * Produces base directory paths for each repository scope: global, agency, user alone, and user
 * within an agency.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Database;

public interface IDatabaseLocationGenerator
{
    string GenerateGlobalBasePath();
    string GenerateAgencyBasePath(string agency);
    string GenerateUserOnlyBasePath(string user);
    string GenerateUserInAgencyBasePath(string agency, string user);
}

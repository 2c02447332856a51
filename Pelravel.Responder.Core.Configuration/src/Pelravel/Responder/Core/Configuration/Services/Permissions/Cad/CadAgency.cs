/*
 * Init-only record of a dispatch agency's key, alias and CcAdminName.
 */
namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

public struct CadAgency
{
    public string Key { get; init; }

    public string Alias { get; init; }

    public string CcAdminName { get; init; }
}

namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

/// <summary>
/// Represents an agency as determined by CAD agencies.
/// </summary>
public struct CadAgency
{
    /// <summary>
    /// The unique identifier of the agency.
    /// </summary>
    public string Key { get; init; }

    /// <summary>
    /// An alternate id to Key. Used to associate multiple keys to the same agency, which all share permissions.
    /// </summary>
    public string? Alias { get; init; }

    /// <summary>
    /// The name to use when performing manipulations of the agency through CAD.
    /// </summary>
    public string CcAdminName { get; init; }
}

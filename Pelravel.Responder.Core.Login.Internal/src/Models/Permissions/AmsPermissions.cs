/*
 * Holds the form names a user may create or view when sealed, and the read paths that decide
 * record access, all built from the login response with null lists treated as empty.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class AmsPermissions : IAmsPermissions
{
    private readonly IReadOnlyList<AmsPermission> _amsReadPaths;
    
    /// <summary>
    /// With no paths, every non-null request is refused.
    /// </summary>
    public AmsPermissions()
    {
        CreateableCCRmsNames = Array.Empty<string>();
        ViewableSealedCCRmsNames = Array.Empty<string>();
        _amsReadPaths = Array.Empty<AmsPermission>();
    }
    
    public AmsPermissions(LoginV2Permissions permissions)
    {
        CreateableCCRmsNames = permissions.CreateForms.ToNonNullList().ToList();
        ViewableSealedCCRmsNames = permissions.ViewSealedForms.ToNonNullList().ToList();
        // Each read path becomes an AmsPermission, so ancestry matching applies.
        _amsReadPaths = permissions.AmsReadPaths.ToNonNullList().Select(AmsPermission.Create).ToList();
    }

    public IReadOnlyList<string> CreateableCCRmsNames { get; }
    public IReadOnlyList<string> ViewableSealedCCRmsNames { get; }

    public bool HasReadPermission(IReadOnlyCollection<string>? paths)
    {
        // Null means no restriction and returns true; an empty list returns false before any path
        // is checked. Otherwise access is granted if any granted path covers any requested path.
        // Example: granted "/cases", requested ["/other", "/cases/7"] gives true.
        return paths is null || (paths.Count > 0 && _amsReadPaths.Any(x => x.HasPermissions(paths)));
    }
}

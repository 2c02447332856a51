/*
 * Exposes the current AMS, CAD and query permission sets as three read-only views.
 * PermissionsUpdated is raised when they change, so callers should read the properties again
 * rather than keep old references.
 */
using System;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface IPermissionService
    {
        event EventHandler PermissionsUpdated;
        IAmsPermissions AmsPermissions { get; }
        ICadPermissions CadPermissions { get; }
        IQueryPermissions QueryPermissions { get; }
    }
}

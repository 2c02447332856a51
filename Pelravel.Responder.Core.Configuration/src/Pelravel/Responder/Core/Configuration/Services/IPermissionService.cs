/*
 * Exposes the signed-in user's permissions as two flags plus nullable groups for AMS, CAD, query,
 * camera, Esri credentials and note settings. Callers check each group for null.
 * PermissionsUpdated signals changes.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface IPermissionService
{
    event EventHandler? PermissionsUpdated;

    bool RequireSerialNumbers { get; }

    bool AllowViewBOLOs { get; }

    IAmsPermissions? AmsPermissions { get; }

    ICadPermissions? CadPermissions { get; }

    IQueryPermissions? QueryPermissions { get; }

    ICameraPermissions? CameraPermissions { get; }

    IEsriSecrets? EsriSecrets { get; }

    INoteConfig? NoteConfig { get; }
}

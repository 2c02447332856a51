/*
 * Builds the permission snapshot a responder holds after a login attempt, with three factories. A
 * success response fills every part from the login data. An error response keeps only the allowed
 * agencies and a mapped error code. The empty instance stands in when nothing is known yet. Every
 * property has a private init, so a snapshot never changes once built, and an update means
 * building a new one.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Preferences;
using Pelravel.Responder.Infrastructure.Identity.User;
using Permissions_CadPermissions = Pelravel.Responder.Core.Login.Internal.Models.Permissions.CadPermissions;
using Permissions_CameraPermissions = Pelravel.Responder.Core.Login.Internal.Models.Permissions.CameraPermissions;
using Permissions_EsriSecrets = Pelravel.Responder.Core.Login.Internal.Models.Permissions.EsriSecrets;

namespace Pelravel.Responder.Core.Login.Internal.Permissions;

/// <summary>
/// A model describing permissions retrieved from the AuthService.
/// </summary>
/// <seealso cref="IPermissionService" />
/// <seealso cref="ILoginAccessService" />
public class Permissions
{
    public static Permissions CreateEmpty(ILoggerFactory loggerFactory)
    {
        // An unauthorised snapshot with no agencies and no error code, used before any login data
        // exists.
        return CreateNotAuthorized(loggerFactory, []);
    }

    public static Permissions FromErrorResponse(ILoggerFactory loggerFactory, V2LoginErrorResponse errorResponse)
    {
        // On failure the allowed agencies are still kept, so callers can list them next to the
        // error code.
        return CreateNotAuthorized(
            loggerFactory,
            CreateAvailableAgencies(errorResponse.AllowedAgencies),
            CreateErrorCode(errorResponse.ErrorCode)
        );
    }

    public static Permissions FromSuccessResponse(ILoggerFactory loggerFactory, LoginV2Response response)
    {
        // response.Permissions must not be null, because each part below reads from it. A missing
        // AllowViewBOLOs value counts as false.
        return new Permissions
        {
            AvailableAgencies = CreateAvailableAgencies(response.Agencies),

            IsAuthorised = true,
            RequireSerialNumbers = response.RequireSerialNumbers,

            AllowViewBOLOs = response.Permissions.AllowViewBOLOs.GetValueOrDefault(),
            AmsPermissions = new AmsPermissions(response.Permissions),
            QueryPermissions = new QueryPermissions(loggerFactory.CreateLogger<QueryPermissions>(), response.Permissions.Queries),
            CadPermissions = new Permissions_CadPermissions(loggerFactory.CreateLogger<Permissions_CadPermissions>(), response.Permissions.Cad),
            CameraPermissions = new Permissions_CameraPermissions(response.Permissions.ManageCameras),
            EsriSecrets = new Permissions_EsriSecrets(response.EsriSecrets),
            NoteConfig = new NoteConfig(response)
        };
    }

    /// <summary>
    /// Keyed by agency Id. An agency whose Archived is true is dropped, while null or false keeps
    /// it. A null list gives an empty dictionary, and duplicate Ids make ToDictionary throw.
    /// </summary>
    private static Dictionary<string, Agency> CreateAvailableAgencies(ICollection<LoginAgency> agencies)
    {
        if (agencies == null)
        {
            return [];
        }

        return agencies.Where(x => x.Archived != true).ToDictionary(y => y.Id, CreateAgency);
    }

    private static Agency CreateAgency(LoginAgency agency)
    {
        return new(agency);
    }

    private static PermissionErrorCode? CreateErrorCode(V2LoginErrorResponseErrorCode errorCode)
    {
        // Any code not listed here maps to null, so ErrorCode can be null even on an error
        // response.
        return errorCode switch
        {
            V2LoginErrorResponseErrorCode.AgencyNotAuthorized
                => PermissionErrorCode.InvalidAgency,

            V2LoginErrorResponseErrorCode.AppInstallExpired
                => PermissionErrorCode.InvalidSoftwareVersion,

            V2LoginErrorResponseErrorCode.AppInstallNotFound
                => PermissionErrorCode.InvalidNetwork,

            V2LoginErrorResponseErrorCode.AuthFailed
                => PermissionErrorCode.InvalidAccount,

            _ => null
        };
    }

    private static Permissions CreateNotAuthorized(
        ILoggerFactory loggerFactory,
        Dictionary<string, Agency> availableAgencies,
        PermissionErrorCode? errorCode = null)
    {
        // CameraPermissions and EsriSecrets are not set here, so they stay null on every
        // unauthorised snapshot. The other permission parts get empty defaults.
        return new Permissions
        {
            AvailableAgencies = availableAgencies,
            IsAuthorised = false,
            RequireSerialNumbers = false,
            AllowViewBOLOs = false,
            AmsPermissions = new AmsPermissions(),
            QueryPermissions = new QueryPermissions(loggerFactory.CreateLogger<QueryPermissions>()),
            CadPermissions = new Permissions_CadPermissions(loggerFactory.CreateLogger<Permissions_CadPermissions>()),
            NoteConfig = new NoteConfig(),
            ErrorCode = errorCode
        };
    }

    public Dictionary<string, Agency> AvailableAgencies { get; private init; }
    public bool IsAuthorised { get; private init; }
    public bool RequireSerialNumbers { get; private init; }
    public bool AllowViewBOLOs { get; private init; }
    public IAmsPermissions AmsPermissions { get; private init; }
    public IQueryPermissions QueryPermissions { get; private init; }
    public ICadPermissions CadPermissions { get; private init; }
    public ICameraPermissions CameraPermissions { get; private init; }
    public IEsriSecrets EsriSecrets { get; private init; }
    public INoteConfig NoteConfig { get; private init; }
    public PermissionErrorCode? ErrorCode { get; private init; }
}

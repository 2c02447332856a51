/*
 * Reads two note-related switches from the login reply, defaulting each missing value to false.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class NoteConfig : INoteConfig
{
    public NoteConfig(LoginV2Response response)
    {
        UseEvidenceCollections = response.UseEvidenceCollections ?? false;
        IncludeMediaInIncidentForm = response.IncludeMediaInIncidentForm ?? false;
    }

    /// <summary>
    /// Leaves both switches at their default of false, matching a reply that carries neither.
    /// </summary>
    public NoteConfig() { }

    public bool UseEvidenceCollections { get; }
    public bool IncludeMediaInIncidentForm { get; }
}

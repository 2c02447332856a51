/*
 * Two note settings: use evidence collections, and include media in the incident form.
 */
namespace Pelravel.Responder.Core.Configuration.Services.Permissions;

/// <summary>
/// Provides configuration for the legacy MediaCollection note and newer FullNote.
/// FullNote supercedes MediaCollection if enabled.
/// </summary>
public interface INoteConfig
{
    bool UseEvidenceCollections { get; }
    bool IncludeMediaInIncidentForm { get; }
}

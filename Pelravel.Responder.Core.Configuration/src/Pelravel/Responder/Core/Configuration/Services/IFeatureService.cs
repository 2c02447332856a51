/*
 * Exposes feature switches as yes/no checks for the app's screens. It also gives the note type to
 * use and checks for creating forms, searching destinations, state link authentication and CAD
 * incident operations. Callers await WaitUntilFeaturesAvailableAsync before relying on the
 * answers, and check again when FeaturesUpdated fires. IsCadOperationAvailable takes the same
 * arguments, and returns the same meaning, as ICadPermissions.IsOperationAvailable.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

namespace Pelravel.Responder.Core.Configuration.Services;

public interface IFeatureService
{
    /// <summary>
    /// Raised with plain EventArgs, so handlers call the checks again rather than reading values
    /// from the event.
    /// </summary>
    event EventHandler? FeaturesUpdated;

    /// <summary>
    /// Completes once the switches can be answered, or ends early through the cancellation token.
    /// </summary>
    Task WaitUntilFeaturesAvailableAsync(CancellationToken cancellationToken);

    bool IsRecordsSearchEnabled();

    bool IsCommonQueryEnabled();

    /// <summary>
    /// Returns a NoteType rather than a bool because notes have three states: none, the legacy
    /// MediaCollection note, or FullNote.
    /// </summary>
    NoteType GetEnabledNoteType();

    bool IsNoteDescriptionEnabled();

    bool IsSearchEnabled();

    bool IsCadEnabled();

    bool IsCadSelfInitiateEnabled();

    bool IsCadReportNavigationEnabled();

    bool IsFormsEnabled();

    bool IsCopyFromIncidentFormEnabled();

    /// <summary>
    /// ISpecFeatures declares checks with the same name for dev and demo tools.
    /// </summary>
    bool IsDevToolsEnabled();

    bool IsUwmLayersEnabled();

    bool IsAwareEnabled();

    bool IsImportMediaEnabled();

    bool IsBarcodeScanningEnabled();

    bool IsBiometricsEnabled();

    bool IsDemoToolsEnabled();

    bool IsSerialNumberAllocationEnabled();

    bool IsPresenceEnabled();

    bool IsNavBarPositionMenuItemEnabled();

    bool IsRichTextEnabled();

    bool IsCarCameraEnabled();

    bool IsBoloEnabled();

    bool IsPremiseHazardsAttachmentsEnabled();

    /// <returns>
    /// <see langword="true"/> if any of this user's forms is new for this incident
    /// and the feature has been enabled for this user. 
    /// </returns>
    bool IsFormCreatable(IFormInfo formInfo);

    /// <returns>
    /// <see langword="true"/> if the user has permission to search the destination, <see langword="false"/> otherwise.
    /// </returns>
    bool IsSearchDestinationEnabled(string destination);

    /// <returns>
    /// <see langword="true"/> if the destination requires state link auth, <see langword="false"/> otherwise.
    /// </returns>
    /// <exception cref="InvalidOperationException">If the app doesn't have any permissions or doesn't know about this destination</exception>
    bool RequiresStateLinkAuthentication(string destination);

    /// <returns>
    /// <see langword="true"/> if this user is allowed to view the CAD incident
    /// and perform the requested operation, <see langword="false"/> otherwise.
    /// </returns>
    bool IsCadOperationAvailable(CadIncidentOperation operation, ICadIncidentInfo incidentInfo);
}

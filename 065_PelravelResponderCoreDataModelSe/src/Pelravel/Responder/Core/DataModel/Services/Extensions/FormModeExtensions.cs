/*
 * Maps each FormMode to the flags a field exposes. Only Edit is required; Edit and Read are
 * editable; Edit, Read and Masked are visible. Every mode except LinkedMasked is available, and
 * every mode except LinkedMasked and MaskedNuanced is retained. Modes not named in a switch fall
 * to its default arm, so a newly added mode is not required, editable or visible, but is available
 * and retained.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Extensions;

public static class FormModeExtensions
{
    public static bool IsRequired(this FormMode mode) => mode switch
    {
        FormMode.Edit => true,
        _ => false,
    };

    public static bool IsEditable(this FormMode mode) => mode switch
    {
        FormMode.Edit => true,
        FormMode.Read => true,
        _ => false
    };

    public static bool IsVisible(this FormMode mode) => mode switch
    {
        FormMode.Edit => true,
        FormMode.Read => true,
        FormMode.Masked => true,
        _ => false
    };

    /// <summary>
    /// Determines whether field is available from masked metadata.
    /// Ontology linked with workflow records do not retain their availability.
    /// </summary>
    /// <returns>True if a field is not adhering to the ontology of linked records, false if field should not be available.</returns>
    public static bool IsAvailable(this FormMode mode) => mode switch
    {
        FormMode.LinkedMasked => false,
        _ => true
    };
    
    public static bool IsRetained(this FormMode mode) => mode switch
    {
        FormMode.LinkedMasked => false,
        FormMode.MaskedNuanced => false,
        _ => true
    };
}

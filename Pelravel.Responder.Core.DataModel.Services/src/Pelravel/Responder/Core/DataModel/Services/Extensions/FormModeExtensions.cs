/*
 * Maps each FormMode to the flags a field exposes. Only Required is required; Required and Optional
 * are editable; Required, Optional and ReadOnly are visible. Every mode except Removed is available,
 * and every mode except Removed and ValueOnly is retained. Modes not named in a switch fall
 * to its default arm, so a newly added mode is not required, editable or visible, but is available
 * and retained.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Extensions;

public static class FormModeExtensions
{
    public static bool IsRequired(this FormMode mode) => mode switch
    {
        FormMode.Required => true,
        _ => false,
    };

    public static bool IsEditable(this FormMode mode) => mode switch
    {
        FormMode.Required => true,
        FormMode.Optional => true,
        _ => false
    };

    public static bool IsVisible(this FormMode mode) => mode switch
    {
        FormMode.Required => true,
        FormMode.Optional => true,
        FormMode.ReadOnly => true,
        _ => false
    };

    /// <summary>
    /// Determines whether field is available from masked metadata.
    /// Ontology linked with workflow records do not retain their availability.
    /// </summary>
    /// <returns>True if a field is not adhering to the ontology of linked records, false if field should not be available.</returns>
    public static bool IsAvailable(this FormMode mode) => mode switch
    {
        FormMode.Removed => false,
        _ => true
    };
    
    public static bool IsRetained(this FormMode mode) => mode switch
    {
        FormMode.Removed => false,
        FormMode.ValueOnly => false,
        _ => true
    };
}

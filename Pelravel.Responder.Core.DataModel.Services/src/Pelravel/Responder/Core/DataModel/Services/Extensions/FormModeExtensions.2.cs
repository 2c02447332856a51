/*
 * Maps a FormMode to capability flags, each a fixed set of modes, so Required implies editable,
 * visible, available and retained.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;

namespace Pelravel.Responder.Core.DataModel.Services.Extensions;

public static class FormModeExtensions
{
    public static bool IsRequired(this FormMode mode) => mode == FormMode.Required;
    public static bool IsEditable(this FormMode mode) => mode == FormMode.Required || mode == FormMode.Normal;
    /// <summary>
    /// Display is visible but not editable; Transient and Unavailable are not visible.
    /// </summary>
    public static bool IsVisible(this FormMode mode) => mode == FormMode.Required || mode == FormMode.Normal || mode == FormMode.Display;
    public static bool IsAvailable(this FormMode mode) => mode != FormMode.Unavailable;
    /// <summary>
    /// Transient remains available but not retained; Unavailable fails both checks.
    /// </summary>
    public static bool IsRetained(this FormMode mode) => mode != FormMode.Transient && mode != FormMode.Unavailable;
}

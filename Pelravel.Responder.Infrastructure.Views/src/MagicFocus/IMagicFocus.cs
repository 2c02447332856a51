namespace Pelravel.Responder.Infrastructure.Views.MagicFocus;

/// <summary>
/// Describes an object that can be given to a <see cref="IManualMagicFocusService"/> to be magy focused in an automatic way.
/// </summary>
/// <remarks> This is intended for implementations of <see cref="Controls.BaseUserControl"/> or <see cref="Controls.BaseWindow"/>.</remarks>
public interface IMagicFocus
{
    /// <summary>
    /// Focuses on the best control to focus on within the fiven config.
    /// </summary>
    /// <param name="config">Config to focus on.</param>
    void MagicFocus(FormMagicFocusConfig config);
}

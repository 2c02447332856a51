namespace Pelravel.Responder.Core.Login.Browser;

/// <summary>
/// Provides access to the current browser permissions
/// </summary>
public interface IBrowserInfoService
{
    /// <summary>
    /// Gets whether the inline browser is available (Browser type is Inline and the Cef service reports platform compatibility of true)
    /// </summary>
    bool IsInlineBrowserAvailable { get; }
}

namespace Pelravel.Responder.Core.Login.ViewModels.Navigation;

/// <summary>
///     Contains login region names used for navigation.
/// </summary>
public static class LoginRegionNames
{
    /// <summary>
    ///     The login region
    /// </summary>
    public const string LoginRegion = "LoginRegion";
}

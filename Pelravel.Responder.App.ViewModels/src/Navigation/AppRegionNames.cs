namespace Pelravel.Responder.App.ViewModels.Navigation;

/// <summary>
/// Constants for app region names
/// </summary>
public static class AppRegionNames
{
    /// <summary>
    /// The about region
    /// </summary>
    public const string AboutRegion = "AboutRegion";
}

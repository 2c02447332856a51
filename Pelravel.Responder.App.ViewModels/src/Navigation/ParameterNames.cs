namespace Pelravel.Responder.App.ViewModels.Navigation;

/// <summary>
/// Constants for parameter names
/// </summary>
public static class ParameterNames
{
    /// <summary>
    /// The header parameter name
    /// </summary>
    public const string Header = "Header";
}

namespace Pelravel.Responder.Core.Mapping.ViewModels.Navigation;

/// <summary>
/// Provides navigation parameter names for use with an
/// <see cref="Pelravel.Responder.Infrastructure.ViewModels.Navigation.INavigationInventory">inventory</see>.
/// </summary>
public static class ParameterNames
{
    /// <summary>
    /// The map controller reference argument is specified when constructing or linking a navigation item view model.
    /// </summary>
    public const string Controller = nameof(Controller);
}

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;

using Pelravel.Responder.Infrastructure.Logging.Scope;

/// <summary>
///   Provides extension APIs for <see cref="ILogScope" />
/// </summary>
public static class ILogScopeExtensions {
  /// <summary>
  ///   Configures this scope for a navigation operation between view models
  /// </summary>
  /// <param name="scope">The log scope</param>
  /// <param name="regionName">The name of the region navigated to</param>
  /// <param name="viewModelName">The name of the new view model navigating to</param>
  /// <returns>This same log scope</returns>
  public static ILogScope NavigationOperation(
    this ILogScope scope,
    string regionName,
    string viewModelName
  ) => scope
      .OperationCategory(OperationCategory.Render)
      .AddProperty("operation", "Navigation")
      .AddProperty("regionName", regionName)
      .AddProperty("viewModel", viewModelName);
}

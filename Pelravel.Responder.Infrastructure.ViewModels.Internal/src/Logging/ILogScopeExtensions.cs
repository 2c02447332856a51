/*
 * Tags a log scope as a UI navigation and adds the region and view model names; NavigationService
 * wraps each navigation in it.
 */
#region Using Directives

using Pelravel.Responder.Infrastructure.Logging.Scope;

#endregion

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope NavigationOperation(this ILogScope scope, string regionName, string viewModelName)
    {
        return scope
            .OperationCategory(OperationCategory.Application)
            .AddProperty("operation", "Navigation")
            .AddProperty("regionName", regionName)
            .AddProperty("viewModel", viewModelName);
    }
}

/*
 * Navigation-parameter keys for a navigation dialog's parameter and info entries.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;

public static class NavigationDialogParameterNames
{
    public const string Parameter = "NavigationDialogParameter";
    public const string Info = "NavigationDialogInfo";
}

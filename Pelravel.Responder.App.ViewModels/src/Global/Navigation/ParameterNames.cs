/*
 * Holds the app-wide navigation key used to pass a header.
 */
namespace Pelravel.Responder.App.ViewModels.Global.Navigation;

public static class ParameterNames
{
    public const string Header = "Header";
}

/*
 * A navigation key; nameof yields the string "Controller" and follows any rename of the constant.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Navigation;

public static class ParameterNames
{
    public const string Controller = nameof(Controller);
}

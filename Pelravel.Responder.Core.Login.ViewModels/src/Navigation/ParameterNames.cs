namespace Pelravel.Responder.Core.Login.ViewModels.Navigation;

/// <summary>
///     Navigation parameter names.
/// </summary>
public static class ParameterNames
{
    /// <summary>
    ///     Used for login transition window.
    /// </summary>
    public const string TransitionInfo = "TransitionInfo";
}

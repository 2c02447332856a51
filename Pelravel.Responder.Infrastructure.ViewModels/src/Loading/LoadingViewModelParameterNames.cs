/*
 * Navigation-parameter key; its text, "LoadingTask", differs from the constant's name
 * LoadingFuncTask.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Loading;

public static class LoadingViewModelParameterNames
{
    public const string LoadingFuncTask = "LoadingTask";
}

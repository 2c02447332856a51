/*
 * Switches application resources between light and dark mode, returning a success flag.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.DarkMode;

public interface ILightDarkModeService
{
    bool TryUpdateApplicationResources(bool isLightMode);
}

/*
 * Theme contract: read the mode, toggle it, set it, and hear when it changes.
 */
namespace Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;

public interface ILightDarkModeViewModel
{
	event EventHandler ModeChanged;
	bool IsLightModeSelected { get; }
	void Toggle();
	void Set(bool isLightMode);
}

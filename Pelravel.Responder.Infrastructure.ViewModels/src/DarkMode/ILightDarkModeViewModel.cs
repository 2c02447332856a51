/*
 * Declares a light or dark mode switch that can be toggled or set directly, with a ModeChanged
 * event.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.DarkMode;

public interface ILightDarkModeViewModel
{
    event EventHandler ModeChanged;
    bool IsLightModeSelected { get; }
    void Toggle();
    void Set(bool isLightMode);
}

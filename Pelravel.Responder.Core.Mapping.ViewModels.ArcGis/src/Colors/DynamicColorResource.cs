/*
 * Holds a System.Drawing colour that is either fixed or read from a brush resource of the running
 * WPF application. A resource-based colour is read again on every light or dark mode change. One
 * registered callback hears each real colour change, letting map symbols follow the theme. Destroy
 * unhooks the mode event and drops the callback.
 */
using System;
using System.Drawing;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;

/// <summary>
/// A dynamic color resource
/// </summary>
public class DynamicColorResource : BaseViewModel, IDestructible
{
    private readonly ILightDarkModeViewModel _lightDarkMode;
    private readonly string? _resourceName; 
    /// <summary>
    /// Only one callback is held, and a new registration replaces the previous one.
    /// </summary>
    private Action<Color>? _action;
    private Color _color;

    public DynamicColorResource(ILightDarkModeViewModel lightDarkMode, string resourceName)
    {
        _lightDarkMode = lightDarkMode;
        _resourceName = resourceName;
        _lightDarkMode.ModeChanged += OnModeChanged;
        // The first lookup runs before any callback can be registered, so it never triggers one.
        UpdateColor();
    }

    public DynamicColorResource(Color color)
    {
        // Fixed colour with no mode subscription, so Color stays the same for this instance.
        _color = color;
    }
    
    public Color Color
    {
        get => _color;
        private set
        {
            // SetProperty returns false for an unchanged value, so the callback fires only on real
            // changes.
            if (SetProperty(ref _color, value))
                _action?.Invoke(value);
        }
    }
    
    public void RegisterForChanges(Action<Color> action)
    {
        _action = action;
    }

    private void OnModeChanged(object? sender, EventArgs e)
    {
        UpdateColor();
    }

    private void UpdateColor()
    {
        Color = GetColor();
    }

    /// <summary>
    /// Gets the color to use from resource dictionary
    /// </summary>
    /// <returns></returns>
    private Color GetColor()
    {
        // A missing application, a missing key or a resource that is not a solid brush all fall
        // back to black.
        if (System.Windows.Application.Current?.TryFindResource(_resourceName) is not System.Windows.Media.SolidColorBrush controlForeground)
            return Color.Black;
        
        // Copies the WPF media colour's channels, alpha included, into a System.Drawing colour.
        return Color.FromArgb(controlForeground.Color.A, controlForeground.Color.R, controlForeground.Color.G, controlForeground.Color.B);
    }

    public void Destroy()
    {
        // The null check covers the fixed-colour constructor, which never subscribed.
        if (_lightDarkMode != null) _lightDarkMode.ModeChanged -= OnModeChanged;
        _action = null;
    }
}

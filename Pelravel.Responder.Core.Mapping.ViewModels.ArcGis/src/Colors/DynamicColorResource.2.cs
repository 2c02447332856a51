/*
 * Supplies a System.Drawing.Color taken from a WPF application resource and refreshes it whenever
 * the light/dark mode changes, passing each changed value to one registered callback. The second
 * constructor holds a fixed color and never subscribes.
 */
using System.Windows;
using System.Windows.Media;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;

public class DynamicColorResource : ViewModelBase, IDestructible
{
    private readonly ILightDarkModeViewModel _lightDarkMode;
    private readonly string _resourceName;
    /// <summary>
    /// Only one callback is kept; RegisterForChanges replaces any earlier one.
    /// </summary>
    private Action<global::System.Drawing.Color> _action;
    private global::System.Drawing.Color _color;
    
    public DynamicColorResource(ILightDarkModeViewModel lightDarkMode, string resourceName)
    {
        _lightDarkMode = lightDarkMode;
        _resourceName = resourceName;
        _lightDarkMode.ModeChanged += OnModeChanged;
        
        // The color is resolved in the constructor, before any callback can be registered, so
        // callbacks hear only later changes.
        UpdateColor();
    }
    
    public DynamicColorResource(global::System.Drawing.Color color)
    {
        _color = color;
    }
    
    public global::System.Drawing.Color Color
    {
        get => _color;
        private set
        {
            // The callback runs only when the resolved color differs from the stored one.
            if (SetProperty(ref _color, value))
            {
                _action?.Invoke(value);
            }
        }
    }
    
    public void RegisterForChanges(Action<global::System.Drawing.Color> action)
    {
        _action = action;
    }

    private void OnModeChanged(object sender, EventArgs e)
    {
        UpdateColor();
    }
    
    private void UpdateColor()
    {
        Color = GetColor();
    }
    
    private global::System.Drawing.Color GetColor()
    {
        // Only a SolidColorBrush resource is used; its A, R, G and B channels are copied one to
        // one.
        if (Application.Current?.TryFindResource(_resourceName) is SolidColorBrush brush)
        {
            return global::System.Drawing.Color.FromArgb(
                brush.Color.A, 
                brush.Color.R, 
                brush.Color.G,
                brush.Color.B);
        }
    
        // Reached when there is no current Application, no resource by that name, or a brush of
        // another kind.
        return global::System.Drawing.Color.Black; // Fallback
    }

    public void Destroy()
    {
        // The fixed-color constructor leaves _lightDarkMode null.
        if (_lightDarkMode != null)
        {
            _lightDarkMode.ModeChanged -= OnModeChanged;
        }

        _action = null;
    }
}

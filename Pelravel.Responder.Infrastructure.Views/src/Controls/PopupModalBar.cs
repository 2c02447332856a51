/*
 * Content control styled by a theme style keyed to its own type, exposing a CloseCommand for that
 * style to bind.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class PopupModalBar : ContentControl
{
    /// <summary>
    /// Null by default; no code in this class executes it.
    /// </summary>
    public static readonly DependencyProperty CloseCommandProperty = 
        DependencyProperty.Register(
            nameof(CloseCommand), 
            typeof(ICommand), 
            typeof(PopupModalBar), 
            new PropertyMetadata(null));

    public ICommand? CloseCommand
    {
        get => (ICommand?)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    static PopupModalBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupModalBar), new FrameworkPropertyMetadata(typeof(PopupModalBar)));
    }
}

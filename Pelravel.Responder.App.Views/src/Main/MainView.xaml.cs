using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Main;

/// <summary>
/// Interaction logic for MainView.xaml
/// </summary>
public partial class MainView : UserControl
{
    private Window? _parentWindow;

    public MainView()
    {
        InitializeComponent();
    }

    private void MainView_OnLoaded(object sender, RoutedEventArgs e)
    {
        RecordParentWindow();
    }

    private void MainView_OnUnloaded(object sender, RoutedEventArgs e)
    {
        RemoveExistingFocusFromParentWindow();
    }

    // Record our parent window. This will be needed later.
    private void RecordParentWindow()
    {
        _parentWindow = this.FindVisualParent<Window>();
    }
    
    // Remove the parent window's keyboard focus so that it goes right back to the main view, one level down

    private void RemoveExistingFocusFromParentWindow()
    {
        if (_parentWindow != null)
        {
            FocusManager.SetFocusedElement(_parentWindow, null);
            Keyboard.ClearFocus();
        }
    }
}

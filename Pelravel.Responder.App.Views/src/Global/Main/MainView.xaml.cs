/*
 * Clears keyboard focus from the hosting window whenever this view unloads, using the window
 * recorded when it loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Global.Main;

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

    private void RecordParentWindow()
    {
        // The lookup runs while the view is loaded, because once unloaded the view may no longer
        // sit under the window in the visual tree.
        _parentWindow = this.FindVisualParent<Window>();
    }

    private void RemoveExistingFocusFromParentWindow()
    {
        // If the view never loaded inside a Window, nothing is cleared.
        if (_parentWindow is not null)
        {
            FocusManager.SetFocusedElement(_parentWindow, null);
            Keyboard.ClearFocus();
        }
    }
}

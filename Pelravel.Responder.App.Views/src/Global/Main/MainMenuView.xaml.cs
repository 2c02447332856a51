/*
 * Code-behind for the main menu: each time the menu becomes visible, it asks the enclosing
 * ResponderWindowTitlePanel to redo its layout.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class MainMenuView : UserControl
{
    public MainMenuView()
    {
        InitializeComponent();
    }

    private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        //Hack - we need to force the main menu's visible change to notify the containing
        // window title panel
        if (this.IsVisible)
        {
            // With no ResponderWindowTitlePanel above the view, the handler returns without
            // effect; becoming hidden never triggers a relayout.
            if (this.FindVisualParent<ResponderWindowTitlePanel>() is not { } responderWindowTitlePanel) return;
            responderWindowTitlePanel.InvalidateFrameworkLayout();
        }
    }
}

/*
 * Hosts the application's top window. It takes the root view model as DataContext and routes Back
 * and Close navigation commands to whichever detail bar or message dialog is visible. It leaves
 * close decisions to IShutdownService and hides its automation tree until EnableAutomationPeers is
 * called.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.ViewModels.Global.Main;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class MainWindow : ResponderWindow, IMainWindow
{
    private readonly IShutdownService _shutdownService;
    private bool _enableAutomationPeers;

    public MainWindow(RootViewModel vm, IShutdownService shutdownService)
    {
        InitializeComponent();
        Application.Current.MainWindow = this;
        _shutdownService = shutdownService;
        DataContext = vm;

        InitialiseCommandBindings();
    }

    private void InitialiseCommandBindings()
    {
        NavigationControlCommands.AddBackCommandBinding(this, ExecuteBack);
        NavigationControlCommands.AddCloseCommandBinding(this, ExecuteClose);
    }

    private void ExecuteBack(object sender, ExecutedRoutedEventArgs e)
    {
        DetailBar.ExecuteVisibleBackCommand(this);
    }

    private void ExecuteClose(object sender, ExecutedRoutedEventArgs e)
    {
        DetailBar.ExecuteVisibleCloseCommand(this);
        // Close is offered first to the visible detail bar and then to the visible message dialog.
        MessageDialogControl.ExecuteVisibleCancelCommand(this);
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        // The shutdown service decides whether closing goes ahead; a true cancelClose keeps the
        // window open.
        _shutdownService.OnMainWindowClosing(this, out var cancelClose);
        e.Cancel = cancelClose;
        base.OnClosing(e);
    }

    public void QueueClose()
    {
        // Queued on the dispatcher at Normal priority, so Close runs after the current handler
        // returns instead of inside it.
        Dispatcher.BeginInvoke(Close, System.Windows.Threading.DispatcherPriority.Normal);
    }

    public void EnableAutomationPeers()
    {
        _enableAutomationPeers = true;
    }

    public void RegisterAsMainWindow()
    {
        Application.Current.MainWindow = this;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Until EnableAutomationPeers is called, automation clients get a FakeWindowsPeer that
        // reports no child elements.
        return _enableAutomationPeers ? base.OnCreateAutomationPeer() : new FakeWindowsPeer(this);
    }

    void IMainWindow.Show()
    {
        base.Show();
    }
}

public class FakeWindowsPeer(Window window) : WindowAutomationPeer(window)
{
    protected override List<AutomationPeer>? GetChildrenCore()
    {
        return null;
    }
}

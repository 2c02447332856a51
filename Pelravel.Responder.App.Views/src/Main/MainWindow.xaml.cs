using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.App.Services.LifeCycle;
using Pelravel.Responder.App.Services.UI;
using Pelravel.Responder.App.ViewModels.Main;
using Pelravel.Responder.Infrastructure.Views.Commands;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Main
{
    /// <summary>
    /// The main View of the application.
    /// </summary>
    public partial class MainWindow : ResponderWindow, IMainWindow
    {
        private readonly IShutdownService _shutdownService;
        private bool _enableAutomationPeers;

        public MainWindow(RootViewModel vm, IShutdownService shutdownService)
        {
            InitializeComponent();
            System.Windows.Application.Current.MainWindow = this;
            _shutdownService = shutdownService;
            DataContext = vm;
            InitialiseCommandBindings();
        }

        private void InitialiseCommandBindings()
        {
            NavigationControlCommands.AddBackCommandBinding(this, ExecuteBack);
            // Add other bindings to this class as needed...
        }

        private void ExecuteBack(object sender, ExecutedRoutedEventArgs e)
        {
            // See if any of the NavBars recognise and support the Back command.
            DetailBar.ExecuteVisibleBackCommand(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            _shutdownService.OnMainWindowClosing(this, out var cancel);
            e.Cancel = cancel;
            base.OnClosing(e);
        }

        public void QueueClose() => Dispatcher.BeginInvoke(Close, DispatcherPriority.ApplicationIdle);

        /// <summary>
        /// Enabling automation peers at the wrong point can cause the application to
        /// hang when shutting down. This method therefore exists to enable these after
        /// the main window has been closed.
        /// </summary>
        public void EnableAutomationPeers() => _enableAutomationPeers = true;
        
        /// <summary>
        /// Makes this the application's registered main window - so that it will cause
        /// the application to shut down when it closes.
        /// </summary>
        public void RegisterAsMainWindow() => System.Windows.Application.Current.MainWindow = this;

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // This is applied to stop the app hanging when shutting down.
            // The basic reason is that Windows calls into the app's Automation APIs
            // during shutdown.
            return _enableAutomationPeers 
                ? base.OnCreateAutomationPeer()
                : new FakeWindowsPeer(this);
        }
    }

    /// <summary>
    /// A peer that represents this main window's automation properties. This is in fact
    /// not as generic as it could be, and currently we simply return null for the list of children.
    /// </summary>
    public class FakeWindowsPeer(Window window) : WindowAutomationPeer(window)
    {
        protected override System.Collections.Generic.List<AutomationPeer>? GetChildrenCore() => null;
    }
}

/*
 * Keeps the WPF application to one running instance and builds its host. The constructor asks
 * SingleAppInstanceManager for ownership: if another instance already holds it, this one shuts
 * down; otherwise it builds the host, and on failure it shows an error box and rethrows. OnStartup
 * then starts the host and hands it to the resolved IStartupService. Later launches signal this
 * instance, which restores and activates its main window.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Pelravel.Responder.App.Host.Context;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using System.Windows;
using System;

namespace Pelravel.Responder.App
{
    public partial class App : Application
    {
        private readonly IHost _host;

        public App()
        {
            // The callback is invoked on a background task, so the handler passed here first
            // marshals onto the UI thread.
            if (!SingleAppInstanceManager.TryInitializeSingleInstance(DispatchShowWindow))
            {
                Application.Current.Shutdown();

                return;
            }

            try
            {
                _host = new HostConfiguration()
                    .CreateHost();
            }
            catch (Exception exception)
            {
                ShowStartupError();

                throw new ApplicationException("Fatal error starting CommandCentral Responder", exception);
            }
        }

        /// <summary>
        /// OnStartup is used as a launch point to avoid leaking of host builder style.
        /// </summary>
        public void OnStartup(object sender, StartupEventArgs args)
        {
            _host.Start();
            // The host is started before any service is resolved, and host-aware components are
            // initialized before Startup runs.
            IStartupService startupService = _host.Services.GetRequiredService<IStartupService>();
            startupService.InitializeHostAwareComponents(_host);
            startupService.Startup();
        }

        private void ShowStartupError()
        {
            MessageBox.Show("Could not start CommandCentral Responder. Please contact your system administrator.");
        }

        private void DispatchShowWindow()
        {
            // Window members may only be touched on the dispatcher thread, and Invoke blocks the
            // signalling task until ShowWindow returns.
            Application.Current.Dispatcher.Invoke(ShowWindow);
        }

        private void ShowWindow()
        {
            Window? window = Application.Current.MainWindow;

            if (window != null)
            {
                // A minimized window is restored first so that it becomes visible when activated.
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }

                window.Activate();
            }
        }
    }
}

/*
 * Startup in two calls: hand the IHost to host-aware components, and run Startup.
 */
using Microsoft.Extensions.Hosting;

namespace Pelravel.Responder.App.Services.Global.LifeCycle;

public interface IStartupService
{
    void InitializeHostAwareComponents(IHost host);

    void Startup();
}

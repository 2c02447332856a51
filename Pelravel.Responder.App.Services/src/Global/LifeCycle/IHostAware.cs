/*
 * Lets a component receive the IHost through a setter; the interface has no getter.
 */
using Microsoft.Extensions.Hosting;

namespace Pelravel.Responder.App.Services.Global.LifeCycle
{
    public interface IHostAware
    {
        IHost Host { set; }
    }
}

/*
 * Declares an asynchronous hook that a component implements to run work at application startup.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.LifeCycle;
public interface IStartupAware
{
    Task StartupAsync();
}

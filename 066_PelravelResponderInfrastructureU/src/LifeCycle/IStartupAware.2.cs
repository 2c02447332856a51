using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.LifeCycle;

public interface IStartupAware
{
    Task StartupAsync();
}

/*
 * Declares an asynchronous hook that a component implements to run work before the application
 * exits.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.LifeCycle;

/// <summary>
/// 			Gives a component the opportunity to perform some logic before the application shuts down.
/// 		</summary>
public interface IShutdownAware
{
    Task ShutdownAsync();
}

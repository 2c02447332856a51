/*
 * Resolves T from the service provider on every call. When required is true a missing registration
 * throws; otherwise Create returns null.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ServiceFactory<T>(IServiceProvider serviceProvider, bool required = false) : IFactory<T>
{
    public T? Create()
    {
        return required
            ? serviceProvider.GetRequiredService<T>()
            : serviceProvider.GetService<T>();
    }
}

/*
 * Resolves T from the given service provider on each Create call. The constructor decides whether
 * a missing registration throws or yields the default value.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Pelravel.Responder.Infrastructure.Util.Factory;

public class ServiceFactory<T> : IFactory<T>
{
    private readonly IServiceProvider _serviceProvider;
    private readonly bool required;

    public ServiceFactory(IServiceProvider serviceProvider, bool required = false)
    {
        _serviceProvider = serviceProvider;
        this.required = required;
    }

    public T Create()
    {
        // GetService returns null for an unregistered type, while GetRequiredService throws
        // InvalidOperationException.
        return required ? _serviceProvider.GetRequiredService<T>() : _serviceProvider.GetService<T>();
    }
}

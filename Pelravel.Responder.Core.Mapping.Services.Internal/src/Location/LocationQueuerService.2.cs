/*
 * Hands out a fresh LocationQueuer for each processor, built through the parameterized factory
 * with the processor as its parameter, so every caller gets its own channel and subscriptions.
 */
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class LocationQueuerService : ILocationQueuerService
{
    private readonly IParameterizedFactory _parameterizedFactory;

    public LocationQueuerService(IParameterizedFactory parameterizedFactory)
    {
        _parameterizedFactory = parameterizedFactory;
    }

    public ILocationQueuer CreateQueuer(ILocationQueuerService.LocationProcessor processor)
    {
        return _parameterizedFactory.Create<LocationQueuer, ILocationQueuerService.LocationProcessor>(processor);
    }
}

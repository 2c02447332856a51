/*
 * Builds location queuers for a processor by calling the parameterized factory with LocationQueuer
 * as the type and the processor as its argument.
 */
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Location;

public class LocationQueuerService(IParameterizedFactory parameterizedFactory) : ILocationQueuerService
{
    public ILocationQueuer CreateQueuer(ILocationQueuerService.LocationProcessor processor)
    {
        return parameterizedFactory.Create<LocationQueuer, ILocationQueuerService.LocationProcessor>(processor);
    }
}

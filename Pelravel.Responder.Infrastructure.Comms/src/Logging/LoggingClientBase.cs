/*
 * Base for comms clients that log their calls inside a scope tagged with the server service name.
 * BeginServerScope sets that tag before running the caller's own scope setup.
 * LogCheckLivenessAsync wraps a liveness call in such a scope and logs its start, then its success
 * or failure.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Comms.Logging
{
    public abstract class LoggingClientBase
    {
        protected readonly LoggingServiceName _serviceName;
        protected readonly Microsoft.Extensions.Logging.ILogger _logger;

        protected LoggingClientBase(LoggingServiceName serviceName, Microsoft.Extensions.Logging.ILogger logger)
        {
            _serviceName = serviceName;
            _logger = logger;
        }

        protected IDisposable BeginServerScope(Action<ILogScope> configureScopeAction)
        {
            // The service name is set first, so the caller's action runs after it and can add more
            // scope fields.
            return _logger.NewScope(s =>
            {
                s.ServerService(_serviceName);
                configureScopeAction(s);
            });
        }        
        
        protected async Task LogCheckLivenessAsync(Func<Task> commsAction)
        {
            using (BeginServerScope(s =>
                   {
                       s.CheckLivenessOperation();
                   }))
            {

                _logger.LogStartOperation("Checking server liveness, service={serverService}", _serviceName);
                try
                {
                    await commsAction();
                    _logger.LogEndOperationSuccess("Successful liveness check, service={serverService}", _serviceName);
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e,"Error checking liveness, service={serverService}", _serviceName);
                    // Rethrows after logging so callers still see the original exception.
                    throw;
                }
            }
        }
    }
}

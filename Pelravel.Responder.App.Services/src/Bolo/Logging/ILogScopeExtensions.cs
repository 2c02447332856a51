/*
 * Adds an alert's id and reference to a log scope. A null alert still passes both names, with null
 * values.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Bolo.Logging
{
    public static class ILogScopeExtensions
    {
        public static ILogScope Bolo(this ILogScope scope, IBolo? bolo)
        {
            return scope
                .AddProperty("id", bolo?.Id)
                .AddProperty("boloRef", bolo?.BoloRef);
        }
    }
}

/*
 * Extension methods that mark an ILogScope with a distribution operation, add change properties
 * and return the same scope so calls can be chained. The plural overloads record only how many
 * changes there are. The single-change overloads record one change's fields, and the
 * IDistributionChange form passes its Details on to the ChangeDetails form.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Distribution.Logging
{
    public static class ILogScopeExtensions
    {
        public static ILogScope DistributionChanges(this ILogScope scope, IEnumerable<IDistributionChange> changes)
        {
            // Count() may walk the whole sequence, so a lazily built sequence is evaluated here
            // and again wherever the caller enumerates it.
            return scope
                .Operation(CommsOperation.DistributionChanges)
                .AddProperty("distributionChangeCount", changes.Count());
        }

        public static ILogScope DistributionChanges(this ILogScope scope, IEnumerable<ChangeDetails> changes)
        {
            return scope
                .Operation(CommsOperation.DistributionChanges)
                .AddProperty("distributionChangeCount", changes.Count());
        }

        public static ILogScope DistributionChange(this ILogScope scope, IDistributionChange change)
        {
            // change.Details is read without a null check, so a null change throws here.
            return scope.DistributionChange(change.Details);
        }

        public static ILogScope DistributionChange(this ILogScope scope, ChangeDetails change)
        {
            // Each property is read through ?., so null details still give a scope with the
            // operation set and every property null.
            return scope
                .Operation(CommsOperation.DistributionChange)
                .AddProperty("distributionChangeIndex", change?.Index)
                .AddProperty("distributionChangeUrl", change?.Url)
                .AddProperty("distributionChangeOperation", change?.Operation)
                .AddProperty("distributionChangeTypeString", change?.TypeString)
                .AddProperty("distributionChangeType", change?.Type);
        }

        public static ILogScope DistributionInitialization(this ILogScope scope)
        {
            return scope
                .Operation(CommsOperation.DistributionInitialization);
         }
    }
}

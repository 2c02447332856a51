/*
 * Wraps DynamicData's OnItemAdded so that an exception from the callback is logged with the item
 * type's name and then swallowed, and the change-set stream goes on with later items.
 */
using DynamicData;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Infrastructure.Util.DynamicData;

public static class DynamicDataExtensions
{
    public static IObservable<IChangeSet<TObject, TKey>> OnItemAdded<TObject, TKey>(this IObservable<IChangeSet<TObject, TKey>> source, Action<TObject> addAction, ILogger logger) where TObject : notnull
    {
        return source.OnItemAdded(o =>
        {
            try
            {
                addAction(o);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Error occurred while processing added item of type {TypeName}.", typeof(TObject).Name);
            }
        });
    }
}

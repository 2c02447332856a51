/*
 * Collects callbacks that should run when the owner is destroyed: ListenForDestroy registers them,
 * and Destroy invokes them in turn and then empties the list.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

public class DestroyPublisher : IDestroyPublisher, IDestructible
{
    #region IDestroyPublisher Implementation

    public void ListenForDestroy(Action listener)
    {
        _listeners.TryAdd(listener);
    }

    #endregion

    #region IDestructible Implementation

    public void Destroy()
    {
        _listeners.ForEach(x => x.Invoke());

        // Emptying the list keeps a later Destroy call from running the same callbacks again.
        _listeners.Clear();
    }

    #endregion

    #region Fields

    private readonly IList<Action> _listeners = new List<Action>();

    #endregion
}

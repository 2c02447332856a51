/*
 * A monitor sub-filter raises FilterChanged when it changes, reports whether it has been modified,
 * and can be reset.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

#region

using System;
using Infrastructure.ViewModels.MvvmSupport;

#endregion

public interface ICadMonitorSubFilter : IDestructible
  {
    event EventHandler<CadMonitorFilterEventArgs> FilterChanged;

    bool IsFilterModified();

    void ResetFilter();
  }

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;

#region

using System.Collections.Generic;

#endregion

/// <summary>
///   Any item which displays details about the selected map items. Such as incidents or units.
///   Must keep track of created incidents
///   or units.
/// </summary>
public interface ICadMapItemCollection<out T> where T : ICadMapItem
  {
    /// <returns>
    ///   all items which are currently selected by a user, or otherwise considered 'active'
    /// </returns>
    IReadOnlyCollection<T> GetSelectedItems();
  }

/*
 * Contract for the Bolo search filter. The search text and an optional status choice produce a
 * built BoloFilter for the service, and Statuses lists the choices that can be selected.
 * Implementations must be destroyed.
 */
namespace Pelravel.Responder.App.ViewModels.Bolo.Filtering;

#region

using System.Collections.Generic;
using Infrastructure.ViewModels.MvvmSupport;
using Services.Bolo.Models;

#endregion

public interface IBoloSearchFilter : IDestructible
  {
    /// <summary>
    ///   Search text
    /// </summary>
    string SearchText { get; set; }

    /// <summary>
    ///   Lookup list of all the statuses.
    /// </summary>
    List<BoloFilterSelectable<BoloStatus?>> Statuses { get; }

    /// <summary>
    ///   Which status has been selected to filter. If null all Bolos should be included.
    /// </summary>
    BoloStatus? Status { get; set; }

    /// <summary>
    ///   Final, build, filter object to be sent to the service.
    /// </summary>
    BoloFilter Filter { get; }
  }

/*
 * Declares a read-only shape for a past unit assignment and its personnel.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident
{
    public interface ICadIncidentHistoricUnit
    {
        string Key { get; }
        string AgencyAlias { get; }
        string CallSign { get; }

        /// <summary>
        /// Offers counting and enumeration only, with no add or remove.
        /// </summary>
        IReadOnlyCollection<ICadPersonnel> AssignedPersonnel { get; }
    }
}

/*
 * Creates a new CAD incident from the incident search. A form is captured from the search state
 * with CreateForm and then submitted with CreateIncidentAsync. Two events and the flags report
 * whether creation is allowed, whether it has started and how far it has progressed.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadIncidentCreationService
{
    /// <summary>
    /// Carries no payload; listeners re-read CanCreateIncident and IsCreateInProgress when it
    /// fires.
    /// </summary>
    event EventHandler StateChanged;    // for buttons
    /// <summary>
    /// Carries no payload; listeners read CreationTransactionValue for the current progress.
    /// </summary>
    event EventHandler IncidentCreationProgressChanged;     // for busy panels

    /// <summary>
    /// Indicates whether incidents can be created
    /// </summary>
    bool CanCreateIncident { get; }

    /// <summary>
    /// Retrieves a new form captured from the current form state in Incident Search.
    ///
    /// Calling this method may scramble the search state, if the form state has been changed by the search.
    /// It is a good idea to call this before saving state for the search window.
    /// </summary>
    /// <param name="vehicleData">Data containing the vehicle info from the hotlist hit, if any</param>
    ICadIncidentCreateForm CreateForm(IEntityData vehicleData = null);

    /// <summary>
    /// ICurrentUnitUpdateService.SelfInitiateIncidentAsync takes the same request type, so both
    /// creation paths share one request shape.
    /// </summary>
    Task CreateIncidentAsync(CreateIncidentRequestWithSearch request);



    /// <summary>
    /// A value expressing progress of incident creation
    /// </summary>
    ICadUnitSelfInitiateTransactionValue CreationTransactionValue { get; }

    /// <summary>
    /// Indicates that incident creation has been initiated by the user
    /// </summary>
    bool IsCreateInProgress { get; }
}

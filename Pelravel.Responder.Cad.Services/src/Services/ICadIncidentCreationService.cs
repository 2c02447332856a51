/*
 * Drives creation of a new incident. CreateForm builds the entry form, optionally prefilled with
 * vehicle entity data, and CreateIncidentAsync submits a create request. Two events report state
 * and progress changes. Flags tell whether creation is allowed or underway, and
 * CreationTransactionValue holds the resulting self-initiate transaction.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Cad.Services.Services;

public interface ICadIncidentCreationService
{
    public event EventHandler StateChanged;
    public event EventHandler IncidentCreationProgressChanged;

    public bool CanCreateIncident { get; }
    
    public ICadIncidentCreateForm CreateForm(IEntityData vehicleData = null);
    
    public Task CreateIncidentAsync(CreateIncidentRequestWithSearch request);
    
    public ICadUnitSelfInitiateTransactionValue CreationTransactionValue { get; }
    
    public bool IsCreateInProgress { get; }
}

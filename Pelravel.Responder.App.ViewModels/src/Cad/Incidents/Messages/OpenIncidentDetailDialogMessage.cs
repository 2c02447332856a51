/*
 * Plain data carrier for an incident, an item id and a DetailType; each property can be set only
 * during object initialization.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages;

using Pelravel.Responder.App.Services.Cad.Models.Incident;

public class OpenIncidentDetailDialogMessage
{
    public ICadIncident Incident { get; init; }
    
    public string ItemId { get; init; }
    
    public DetailType DetailType { get; init; }
}

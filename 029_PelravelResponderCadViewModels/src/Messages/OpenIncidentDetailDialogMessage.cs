namespace Pelravel.Responder.Cad.ViewModels.Messages;

using Services.Models.Incident;

public class OpenIncidentDetailDialogMessage
{
    public ICadIncident Incident { get; init; }
    
    public string ItemId { get; init; }
    
    public DetailType DetailType { get; init; }
}

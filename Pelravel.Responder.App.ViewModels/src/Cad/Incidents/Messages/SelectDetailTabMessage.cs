/*
 * Message data for selecting a detail tab: the incident, the item's identifier and a title, each
 * settable only during initialization.
 */
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages;

public class SelectDetailTabMessage
{
    public ICadIncident Incident { get; init; }
    public string ItemId { get; init; }
    public string Title { get; init; }

}

/*
 * The form that edits an incident's details.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms;

public interface ICadIncidentDetailsForm : ICadForm<IncidentTypeUpdate>;

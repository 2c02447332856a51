/*
 * The form that adds or edits a person involved in an incident.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms;

public interface ICadInvolvedPersonForm : ICadEntityForm<Subject>;

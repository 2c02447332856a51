/*
 * Form that produces a UnitStatusUpdate DTO, with the status chosen through a choice field exposed
 * on its own.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadUnitStatusForm : ICadForm<UnitStatusUpdate>
{
    IChoiceField StatusField { get; }
}

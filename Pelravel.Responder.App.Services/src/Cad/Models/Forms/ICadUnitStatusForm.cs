/*
 * Form that produces a unit status update, with the choice field that holds the chosen status.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadUnitStatusForm : ICadForm<UnitStatusUpdate>
    {
        IChoiceField StatusField { get; }
    }
}

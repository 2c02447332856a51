/*
 * Book-on form whose data maps to a booked-on-with-monitor-areas record. It exposes the role field
 * and a multi-select monitor area field.
 */
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadBookOnForm : ICadForm<CadBookedOnWithMonitorAreas>
    {
        IField RoleField { get; }
        IMultiselectChoiceField MonitorAreaField { get; }
    }
}

/*
 * An incident record backed by an editable form. It has activation and deactivation, case number
 * and origin flags, a form state event, and ConflictResolved for callers to report a resolved
 * conflict.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.App.Services.Records.Model.IncidentRecord
{
    public interface IEditableIncidentRecord : IIncidentRecord
    {
        event EventListener<IEditableIncidentRecord> FormStateChanged;
        IForm Form { get; }
        string FormClientId { get; }
        void Activate(ActivationReason reason);
        void Deactivate();
        bool IsCaseNumberFinalized { get; }
        bool IsCreatedLocally { get; }
        bool IsOnServer { get; }
        void ConflictResolved();
    }
}

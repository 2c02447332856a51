/*
 * Extends an incident record with its backing form and form client id, activation and
 * deactivation, flags about the case number and where the record came from, a call to mark a
 * conflict resolved, and a form state event.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Event;

namespace Pelravel.Responder.Records.Services.Model.IncidentRecord;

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

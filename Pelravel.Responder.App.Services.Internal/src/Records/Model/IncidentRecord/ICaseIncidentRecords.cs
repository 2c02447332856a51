/*
 * Declares a collection of editable incident records for one case number, with a primary record,
 * lookup by form client id, add and remove, and three change events for subscribers. Paired add
 * and remove calls count references and pending new references.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord
{
    public interface ICaseIncidentRecords
    {
        event EventHandler PrimaryIdentityChanged;
        event EventHandler PrimaryStateChanged;
        event EventHandler CollectionChanged;

        string CaseNumber { get; }

        IEditableIncidentRecord PrimaryRecord { get; }

        IEditableIncidentRecord GetRecordByFormClientId(string formClientId);

        void Add(IEditableIncidentRecord record);
        void Remove(IEditableIncidentRecord record);

        void AddReference();
        void RemoveReference();

        void AddPendingNewReference();
        void RemovePendingNewReference();

        bool IsReferenced();
        bool IsEmpty();
        bool IsRequired();
    }
}

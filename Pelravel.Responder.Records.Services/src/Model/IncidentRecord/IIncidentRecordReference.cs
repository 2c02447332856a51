/*
 * A disposable handle to a group of editable incident records, with one primary record and lookup
 * by form client id. Its events report changes to the primary's identity or state, and changes to
 * the collection.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Model.IncidentRecord;

public interface IIncidentRecordReference : IIncidentRecordAvailabilityReference, IDisposable 
{
    event EventHandler PrimaryIdentityChanged;
    event EventHandler PrimaryStateChanged;
    event EventHandler CollectionChanged;

    bool IsPendingNew { get; set; }
    IEditableIncidentRecord PrimaryRecord { get; }

    IEditableIncidentRecord GetRecordByFormClientId(string formClientId);
}

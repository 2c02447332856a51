/*
 * Groups records under one reference, with a primary record, lookup of others by form client id,
 * and events for changes to the primary's identity or state and to the collection.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using System;

namespace Pelravel.Responder.App.Services.Records.Model.IncidentRecord
{
    public interface IIncidentRecordReference : IIncidentRecordAvailabilityReference, IDisposable
    {
        event EventHandler PrimaryIdentityChanged;
        event EventHandler PrimaryStateChanged;
        event EventHandler CollectionChanged;
        /// <summary>
        /// The only member with a public setter, so callers mark a pending new record directly.
        /// </summary>
        bool IsPendingNew { get; set; }
        IEditableIncidentRecord PrimaryRecord { get; }
        IEditableIncidentRecord GetRecordByFormClientId(string formClientId);
    }
}

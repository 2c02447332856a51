/*
 * Holds incident records backed by editable forms. Records can be looked up by case number, client
 * id or form, and two change streams give all records or only those with a case number. The
 * service also carries the form info and labels for the incident record form, and extends the
 * availability service contract.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using DynamicData;
using System;

namespace Pelravel.Responder.App.Services.Records
{
    public interface IIncidentRecordsService : IIncidentRecordAvailabilityService
    {
        IEditableIncidentRecord GetByCaseNumber(string caseNumber);
        /// <summary>
        /// Returns a reference, not a record; a reference holds a primary record and can find
        /// others by form client id.
        /// </summary>
        IIncidentRecordReference GetReferenceByCaseNumber(string caseNumber);
        IEditableIncidentRecord GetByClientId(string formClientId);
        IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecordsWithCaseNumber();
        IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecords();
        IFormInfo FormInfo { get; }
        IFormIncidentInfo FormIncidentInfo { get; }
        string IncidentRecordFormLabel { get; }
        string IncidentRecordFormCcRmsName { get; }
        /// <summary>
        /// Creates a new record; GetEditableIncidentRecordFromForm instead wraps an existing form.
        /// </summary>
        IEditableIncidentRecord CreateNewIncidentRecord();
        IEditableIncidentRecord GetEditableIncidentRecordFromForm(IForm form);
    }
}

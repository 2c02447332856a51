using System;
using Pelravel.Responder.Core.DataModel.Services.IncidentRecord;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using DynamicData;

namespace Pelravel.Responder.Records.Services;

/// <summary>
/// A service that provides a read-only interface for viewing and interacting with IncidentRecords and IncidentCallRecords.
/// Protocol is primarily through ICommandService actions or interfaces, with some direct methods where contextually appropriate.
/// </summary>
public interface IIncidentRecordsService : IIncidentRecordAvailabilityService
{
    /// <summary>
    /// Provides an editable IncidentRecord if available. 
    /// </summary>
    /// <param name="caseNumber">The assigned CaseNumber</param>
    /// <returns>An editable IncidentRecord instance if found, otherwise null.</returns>
    IEditableIncidentRecord? GetByCaseNumber(string caseNumber);

    /// <summary>
    /// Gets a reference to an IncidentRecord without loading the underlying form.
    /// </summary>
    IIncidentRecordReference? GetReferenceByCaseNumber(string caseNumber);

    /// <summary>
    /// Provides an editable IncidentRecord if available. 
    /// </summary>
    /// <param name="formClientId">The FormClientId</param>
    /// <returns>An editable IncidentRecord instance if found, otherwise null.</returns>
    IEditableIncidentRecord? GetByClientId(string formClientId);

    /// <summary>
    /// Provides an observable set of all non-deleted IncidentRecordsse with an assigned CaseNumber.
    /// </summary>
    IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecordsWithCaseNumber();

    /// <summary>
    /// Provides an observable set of all non-deleted IncidentRecords.
    /// </summary>
    IObservable<IChangeSet<IEditableIncidentRecord, string>> ConnectToIncidentRecords();

    IncidentRecordType SupportedIncidentRecordType { get; }

    string IncidentRecordFormLabel { get; }
    string IncidentRecordFormCategory { get; }

    /// <summary>
    /// Indicates whether CreateNewIncidentRecord() will succeed.
    /// </summary>
    bool CanCreateNewIncidentRecord { get; }

    /// <summary>
    /// Creates a new incident record instance based on supported incident record type.
    /// </summary>
    /// <returns>A reference to a new, unsaved incident record instance or null if CanCreateNewIncidentRecord is <code>false</code></returns>
    IEditableIncidentRecord? CreateNewIncidentRecord();

    /// <summary>
    /// Returns a wrapped IncidentRecord from a supplied RMSService form.
    /// </summary>
    IEditableIncidentRecord? GetEditableIncidentRecordFromForm(IForm form);
}

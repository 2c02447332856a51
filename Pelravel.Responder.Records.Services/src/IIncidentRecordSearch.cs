using System;
using DynamicData;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.Services
{
    public enum IncidentRecordSearchState
    {
        /// <summary>
        /// No search filter applied. The incident records in the set are all IncidentRecords that have (or had) a CaseNumber.
        /// </summary>
        NoFilter,

        Searching, // We're searching - use a spinner for the control while Searching
        SearchCompleteLocal, // The local search is complete, but we await the result of the server
        SearchComplete, // The search is complete, the results are ready
    }

    public interface IIncidentRecordSearch : IDisposable
    {
        event EventHandler StateChanged;

        IncidentRecordSearchState State { get; }

        /// <summary>
        /// Set to true if we search the server, and the number of matching results exceeds the limit
        /// that we are able to retrieve.
        /// </summary>
        bool AdditionalResults { get; }

        IObservable<IChangeSet<IIncidentRecord, string>> ConnectToIncidentRecords();

        /// <summary>
        /// Performs the query, either searching the server for all incidents with a matching
        /// CaseNumber or ReportNumber, or, if convenient, just searching the local data for
        /// matching CaseNumber or ReportNumber.
        /// </summary>
        /// <param name="searchText"></param>
        void Search(string searchText);
    }
}

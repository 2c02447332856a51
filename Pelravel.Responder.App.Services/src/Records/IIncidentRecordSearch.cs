/*
 * Searches incident records by text and exposes the results as a DynamicData change set. A state
 * value tracks progress, and AdditionalResults is a separate flag. The search is disposable, so
 * its owner ends it when done.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using System;

namespace Pelravel.Responder.App.Services.Records
{
    public interface IIncidentRecordSearch : IDisposable
    {
        event EventHandler StateChanged;
        IncidentRecordSearchState State { get; }
        bool AdditionalResults { get; }

        /// <summary>
        /// Only valid while <see cref="State"/> is not <see cref="IncidentRecordSearchState.NoFilter"/>
        /// </summary>
        IObservable<DynamicData.IChangeSet<Model.IncidentRecord.IIncidentRecord, string>> ConnectToIncidentRecords();

        /// <summary>
        /// Returns nothing: results and state changes arrive later through StateChanged and the
        /// record stream.
        /// </summary>
        void Search(string searchText);
    }

    /// <summary>
    /// Declared in this order: no filter, searching, local search finished, search finished.
    /// </summary>
    public enum IncidentRecordSearchState
    {
        NoFilter,
        Searching,
        SearchCompleteLocal,
        SearchComplete
    }
}

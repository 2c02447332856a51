/*
 * Tracks forms on the device. It offers a change stream, lookup by id, creation, duplication and
 * an awaitable temporary form, along with an aggregate sync status.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Media.Syncing;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Records
{
    /// <summary>
    /// A service for tracking form history on this device
    /// </summary>
    public interface IFormsService
    {
        ISyncStatusAggregator SyncStatus { get; }

        IObservable<IChangeSet<IForm, string>> ConnectToFormChanges();

        IForm GetForm(string formId);

        /// <summary>
        /// The only awaitable lookup here; it takes ccRmsName and id instead of a form id.
        /// </summary>
        Task<IForm> GetTemporaryFormAsync(string ccRmsName, string id);

        IForm CreateNewForm(string formName);

        /// <summary>
        /// Takes a read-only set of section names along with the source form.
        /// </summary>
        IForm DuplicateForm(IForm form, IReadOnlySet<string> sectionNames);

        bool IsDisplayableForm(string ccRmsName);
    }
}

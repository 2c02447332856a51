/*
 * Declares the form store that callers use. It publishes DynamicData change sets of internal forms
 * keyed by id, creates new forms by type, and loads forms from saved snapshots or server
 * responses. The remaining members wait on a form by id, pass an updater for an id, handle a
 * deletion by form id, and combine saving with clearing in one call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository
{
    public interface IFormRepository
    {
        IObservable<IChangeSet<IFormInternal, string>> ConnectToFormChanges();

        IFormInternal? GetForm(string id);

        IFormInternal CreateNew(string formType);

        System.Threading.Tasks.Task LoadStoredAsync(SavedForm saved, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task UpdateFromServerAsync(FormResponse dto, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task WaitUntilSavedAsync(string id, System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task UpdateOrIgnoreAsync(string id, Action<IFormInternal> updater, CancellationToken cancellationToken);

        System.Threading.Tasks.Task DeletedFromServerAsync(string formId, CancellationToken cancellationToken);

        System.Threading.Tasks.Task SaveDirtyAndClearAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Unlike IFormFactory.IsDisplayableForm, this one accepts a nullable name.
        /// </summary>
        bool IsDisplayableForm(string? ccRmsName);
    }
}

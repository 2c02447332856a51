/*
 * Declares a store of internal forms, keyed by string id, that publishes DynamicData change sets
 * to subscribers. The synchronous members add, remove, refresh, clear and re-key forms. The
 * asynchronous members create, update or remove a form by id through delegates supplied by the
 * caller. RunSynchronisationAsync runs an arbitrary operation under an id and has the same two
 * signatures as IFormCommsConcurrencyService.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection
{
    public interface IFormCollection
    {
        IObservable<IChangeSet<IFormInternal, string>> ConnectToFormChanges();

        IFormInternal? GetForm(string id);

        IFormInternal CreateOrUpdateForm(string id, Func<IFormInternal> creator, Action<IFormInternal> updater);

        void Add(IFormInternal form);

        void Remove(string id);

        void Refresh(IFormInternal form);

        void Clear();

        /// <summary>
        /// Receives the old key together with the form, for the case where a form's id changes
        /// while the form is in the collection.
        /// </summary>
        void NotifyFormIdChange(string oldKey, IFormInternal form);

        Task<IFormInternal> CreateOrIgnoreAsync(string id,
            Func<CancellationToken, Task<IFormInternal>> asyncCreator, CancellationToken cancellationToken);

        Task<IFormInternal> CreateOrUpdateAsync(string id, Func<CancellationToken, Task<IFormInternal>> asyncCreator,
            Action<IFormInternal> updater, CancellationToken cancellationToken);

        Task UpdateOrIgnoreAsync(string id, Action<IFormInternal> updater, CancellationToken cancellationToken);

        Task UpdateOrIgnoreAsync(string id, Func<IFormInternal, CancellationToken, Task> updater,
            CancellationToken cancellationToken);

        Task UpdateAndRemoveAsync(string id, Func<IFormInternal, bool> updater, CancellationToken cancellationToken);

        Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation, CancellationToken cancellationToken);
        Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken);
    }
}

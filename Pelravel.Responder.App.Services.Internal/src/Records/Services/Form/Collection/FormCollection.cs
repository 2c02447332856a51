/*
 * Holds one live form object per form id and mirrors those forms into an observable cache that
 * subscribers reach through ConnectToFormChanges. Each id maps to an entry that owns the form
 * reference and two single-slot semaphores. One semaphore serialises reading or creating the form,
 * and the other serialises synchronisation work for that id. Entries are keyed by form Id while
 * the cache is keyed by ClientId, so removal looks up the entry first to find which cache item to
 * drop.
 */
using System.Collections.Concurrent;
using System.Reactive.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using DynamicData;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Collection;

public class FormCollection : IFormCollection
{
    /// <summary>
    /// Keyed by ClientId rather than Id, so a form keeps its cache slot when its Id changes, as
    /// NotifyFormIdChange relies on.
    /// </summary>
    private readonly SourceCache<IFormInternal, string> _formCache
        = new(e => e.ClientId);

    /// <summary>
    /// Keyed by form Id and only touched under _collectionLock. An entry may hold no form, for
    /// example after RunSynchronisationAsync on an unknown id.
    /// </summary>
    private readonly Dictionary<string, FormEntry> _entries
        = new();

    private readonly object _collectionLock = new();

    private class FormEntry
    {
        private IFormInternal? _form;

        private readonly SemaphoreSlim _entrySemaphore = new(1, 1);
        private readonly SemaphoreSlim _formSynchronisationSemaphore = new(1, 1);

        public IFormInternal? GetForm() => _entrySemaphore.Run(() => _form);

        public void SetForm(IFormInternal form) => _entrySemaphore.Run(() => _form = form);
        
        public (IFormInternal form, bool created) GetOrCreateForm(Func<IFormInternal> creator) => _entrySemaphore.Run(() => GetOrCreateFormUnsafe(creator));

        #nullable enable
        /// <summary>
        /// Must run while the entry semaphore is held. That check-then-assign is what lets
        /// concurrent creators for one id run the creator at most once, with later callers getting
        /// created false.
        /// </summary>
        private (IFormInternal form, bool created) GetOrCreateFormUnsafe(Func<IFormInternal> creator)
        #nullable disable
        {
            if (_form is null)
            {
                _form = creator();
                return (_form, true);
            }
            
            return (_form, false);
        }
        
        public Task<IFormInternal?> GetFormAsync(CancellationToken cancellationToken) 
            => _entrySemaphore.RunAsync(() => _form, cancellationToken);

        public Task<(IFormInternal form, bool created)> GetOrCreateFormAsync(Func<CancellationToken, Task<IFormInternal>> asyncCreator, CancellationToken cancellationToken)
            => _entrySemaphore.RunAsync(token => GetOrCreateFormUnsafeAsync(asyncCreator, token), cancellationToken);

        #nullable enable
        /// <summary>
        /// The semaphore stays held across the await, so a second caller waits for the first
        /// creator instead of starting its own. If the creator throws, _form stays null and the
        /// next call tries again.
        /// </summary>
        private async Task<(IFormInternal form, bool created)> GetOrCreateFormUnsafeAsync(Func<CancellationToken, Task<IFormInternal>> asyncCreator, CancellationToken cancellationToken)
        #nullable disable
        {
            if (_form is null)
            {
                _form = await asyncCreator(cancellationToken);
                return (_form, true);
            }
            
            return (_form, false);
        }
        
        public Task RunSynchronisationOperationAsync(Func<CancellationToken, Task> operation, CancellationToken cancellationToken) 
            => _formSynchronisationSemaphore.RunAsync(operation, cancellationToken);

        public Task<T> RunSynchronisationOperationAsync<T>(Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken)
            => _formSynchronisationSemaphore.RunAsync(operation, cancellationToken);
    }

    public IObservable<IChangeSet<IFormInternal, string>> ConnectToFormChanges() => _formCache.Connect();

    public IFormInternal? GetForm(string id) => GetEntry(id)?.GetForm();

    /// <summary>
    /// The creator runs inside the entry semaphore but the updater runs after it is released, so
    /// updates of one form can overlap. A new form is pushed to the cache, while an existing one is
    /// only mutated.
    /// </summary>
    public IFormInternal CreateOrUpdateForm(string id, Func<IFormInternal> creator, Action<IFormInternal> updater)
    {
        var (form, created) = GetOrCreateEntry(id).GetOrCreateForm(creator);

        if (created)
        {
            _formCache.AddOrUpdate(form);
        }
        else
        {
            updater(form);
        }

        return form;
    }

    #nullable enable
    /// <summary>
    /// Returns null without creating an entry for an unknown id, so update-or-ignore calls leave no
    /// empty entries behind.
    /// </summary>
    private async Task<IFormInternal?> GetFormAsync(string id, CancellationToken cancellationToken)
        => await (GetEntry(id)?.GetFormAsync(cancellationToken) ?? Task.FromResult<IFormInternal?>(null));
    #nullable disable

    /// <summary>
    /// The cache is cleared outside _collectionLock, so the two clears are not one atomic step.
    /// </summary>
    public void Clear()
    {
        _formCache.Clear();
        lock (_collectionLock) _entries.Clear();
    }

    public Task<IFormInternal> CreateOrIgnoreAsync(string id, Func<CancellationToken, Task<IFormInternal>> asyncCreator, CancellationToken cancellationToken)
        => CreateOrUpdateAsync(id, asyncCreator, _ => { }, cancellationToken);

    public async Task<IFormInternal> CreateOrUpdateAsync(string id, Func<CancellationToken, Task<IFormInternal>> asyncCreator, Action<IFormInternal> updater, CancellationToken cancellationToken)
    {
        var (form, created) = await GetOrCreateEntry(id).GetOrCreateFormAsync(asyncCreator, cancellationToken);

        if (created)
        {
            _formCache.AddOrUpdate(form);
        }
        else
        {
            updater(form);
        }

        return form;
    }

    public Task UpdateOrIgnoreAsync(string id, Action<IFormInternal> updater, CancellationToken cancellationToken)
        => UpdateOrIgnoreAsync(id, form =>
                               {
                                   updater(form);

                                   return true;
                               },
                               cancellationToken);

    /// <summary>
    /// Yields false both when no form exists and when the updater returns false. The updater does
    /// not run under the entry semaphore.
    /// </summary>
    public async Task<bool> UpdateOrIgnoreAsync(string id, Func<IFormInternal, bool> updater, CancellationToken cancellationToken) 
        => await GetFormAsync(id, cancellationToken) is { } form && updater(form);

    public async Task UpdateOrIgnoreAsync(string id, Func<IFormInternal, CancellationToken, Task> updater, CancellationToken cancellationToken)
    {
        if (await GetFormAsync(id, cancellationToken) is { } form)
            await updater(form, cancellationToken);
    }

    /// <summary>
    /// Removal follows the updater's result: with no form or a false result, both the entry and the
    /// cache item stay.
    /// </summary>
    public async Task UpdateAndRemoveAsync(string id, Func<IFormInternal, bool> updater, CancellationToken cancellationToken)
    {
        if(await UpdateOrIgnoreAsync(id, updater, cancellationToken))
            Remove(id);
    }

    /// <summary>
    /// Replaces whatever form the entry held without running a creator, and overwrites any cache
    /// item with the same ClientId.
    /// </summary>
    public void Add(IFormInternal form)
    {
        GetOrCreateEntry(form.Id).SetForm(form);
        _formCache.AddOrUpdate(form);
    }

    /// <summary>
    /// The form is stored under its new Id before the old entry is dropped. The ClientId from
    /// RemoveEntry is discarded because the cache key has not changed. The old entry's
    /// synchronisation semaphore goes with it.
    /// </summary>
    public void NotifyFormIdChange(string oldKey, IFormInternal form)
    {
        GetOrCreateEntry(form.Id).SetForm(form);
        RemoveEntry(oldKey, out _);
    }

    /// <summary>
    /// Creates the entry if needed, so every synchronisation for one id queues on the same
    /// semaphore even before a form exists.
    /// </summary>
    public Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation, CancellationToken cancellationToken)
        => GetOrCreateEntry(id).RunSynchronisationOperationAsync(operation, cancellationToken);

    public Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken)
        => GetOrCreateEntry(id).RunSynchronisationOperationAsync(operation, cancellationToken);
    
    #nullable enable
    private FormEntry? GetEntry(string id)
    {
        lock (_collectionLock) return _entries.TryGetValue(id, out var entry) ? entry : null;
    }
    #nullable disable
    
    /// <summary>
    /// An entry that never held a form yields a null ClientId, so only the dictionary entry is
    /// removed.
    /// </summary>
    public void Remove(string id)
    {
        if (RemoveEntry(id, out var clientId) && clientId is not null)
            _formCache.RemoveKey(clientId);
    }

    #nullable enable
    private bool RemoveEntry(string id, out string? clientId)
    {
        FormEntry? entry;
        lock (_collectionLock)
        {
            clientId = null;
            
            if (!_entries.Remove(id, out entry))
            {
                return false;
            }
        }

        // Waits for a creator still running for this id only after _collectionLock is released.
        clientId = entry.GetForm()?.ClientId;
        return true;
    }
    
    /// <summary>
    /// Re-emits the form to cache subscribers without replacing it. None of the update paths in
    /// this class do this themselves.
    /// </summary>
    public void Refresh(IFormInternal form) => _formCache.Refresh(form);
    #nullable disable

    /// <summary>
    /// Two threads asking for the same new id under _collectionLock get the same entry and
    /// therefore share its semaphores.
    /// </summary>
    private FormEntry GetOrCreateEntry(string id)
    {
        lock (_collectionLock)
        {
            if (!_entries.TryGetValue(id, out var entry))
            {
                entry = new FormEntry();
                _entries[id] = entry;
            }

            return entry;
        }
    }
}

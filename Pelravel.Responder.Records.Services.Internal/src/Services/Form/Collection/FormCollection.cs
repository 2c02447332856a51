/*
 * Keeps one entry per form id, each holding at most one form, and mirrors the forms in an
 * observable DynamicData cache keyed by ClientId that subscribers watch through
 * ConnectToFormChanges. Entries are looked up and created under a plain collection lock. Each
 * entry guards its form with its own one-slot semaphore, so a create call either stores a new form
 * and publishes it to the cache, or finds the stored form and applies its updater instead. A
 * second per-entry semaphore serialises synchronisation work for an id separately from access to
 * the form. The entries are keyed by Id and the cache by ClientId, so an id change goes through
 * NotifyFormIdChange.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Model.Form;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Collection {
	public class FormCollection : IFormCollection {
		/// <summary>
		/// Keyed by each form's ClientId, not by the Id used for entries.
		/// </summary>
		private readonly SourceCache<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal, string> _formCache = new SourceCache<IFormInternal, string>(e => e.ClientId);


		public IObservable<IChangeSet<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal, string>> ConnectToFormChanges() {
			// Connects with no filter and with empty change sets suppressed.
			return this._formCache.Connect(null, true);
		}

		public Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal GetForm(string id) {
			FormCollection.FormEntry entry = this.GetEntry(id);
			if(entry == null) {
				return null;
			}
			return entry.GetForm();
		}

		public Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal CreateOrUpdateForm(string id, Func<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> creator, Action<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> updater) {
			(IFormInternal form, bool wasCreated) tuple = this.GetOrCreateEntry(id).GetOrCreateForm(creator);
			var form = tuple.form;
			// Only the caller that created the form publishes it to the cache; a form that already
			// existed gets the updater instead.
			if(tuple.wasCreated) {
				this._formCache.AddOrUpdate(form);
			} else {
				updater(form);
			}
			return form;
		}

		private async Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> GetFormAsync(string id, CancellationToken cancellationToken) {
			FormCollection.FormEntry entry = this.GetEntry(id);
			// Null is returned when no entry exists and also when the entry holds no form yet, for
			// example one created by RunSynchronisationAsync.
			if(entry == null) {
				return null;
			}
			Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal result = await entry.GetFormAsync(cancellationToken);
			return result;
		}

		public void Clear() {
			// The observable cache is cleared first, then the entry dictionary is cleared under
			// the collection lock.
			this._formCache.Clear();
			object collectionLock = this._collectionLock;
			lock(collectionLock) {
				this._entries.Clear();
			}
		}

		public Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> CreateOrIgnoreAsync(string id, Func<CancellationToken, Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal>> asyncCreator, CancellationToken cancellationToken) {
			// An empty updater turns create-or-update into create-only, so an existing form is
			// returned unchanged.
			return this.CreateOrUpdateAsync(id, asyncCreator, delegate(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal _) {
			}, cancellationToken);
		}

		public async Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> CreateOrUpdateAsync(string id, Func<CancellationToken, Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal>> asyncCreator, Action<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> updater, CancellationToken cancellationToken) {
			(IFormInternal form, bool wasCreated) tuple = await this.GetOrCreateEntry(id).GetOrCreateFormAsync(asyncCreator, cancellationToken);
			var form = tuple.form;
			if(tuple.wasCreated) {
				this._formCache.AddOrUpdate(form);
			} else {
				updater(form);
			}
			return form;
		}

		public async Task UpdateOrIgnoreAsync(string id, Action<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> updater, CancellationToken cancellationToken) {
			Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form = await this.GetFormAsync(id, cancellationToken);
			if(form != null) {
				updater(form);
			}
		}

		public async Task UpdateOrIgnoreAsync(string id, Func<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal, CancellationToken, Task> updater, CancellationToken cancellationToken) {
			Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form = await this.GetFormAsync(id, cancellationToken);
			if(form != null) {
				await updater(form, cancellationToken);
			}
		}

		public async Task UpdateAndRemoveAsync(string id, Action<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> updater, CancellationToken cancellationToken) {
			// The entry is removed even when no form was found to update.
			await this.UpdateOrIgnoreAsync(id, updater, cancellationToken);
			this.Remove(id);
		}

		public void Add(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form) {
			// Replaces whatever form the entry held; AddOrUpdate replaces any cached form with the
			// same ClientId.
			this.GetOrCreateEntry(form.Id).SetForm(form);
			this._formCache.AddOrUpdate(form);
		}

		public void NotifyFormIdChange(string oldKey, Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form) {
			// Registers the form under its new Id and drops the old entry; the cache, keyed by
			// ClientId, is left unchanged.
			this.GetOrCreateEntry(form.Id).SetForm(form);
			this.RemoveEntry(oldKey, out var _);
		}

		public Task RunSynchronisationAsync(string id, Func<CancellationToken, Task> operation, CancellationToken cancellationToken) {
			// Creates the entry if it is missing, so synchronisation for an id is serialised even
			// before its form exists.
			return this.GetOrCreateEntry(id).RunSynchronisationOperationAsync(operation, cancellationToken);
		}

		public Task<T> RunSynchronisationAsync<T>(string id, Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken) {
			return this.GetOrCreateEntry(id).RunSynchronisationOperationAsync(operation, cancellationToken);
		}

		private FormCollection.FormEntry GetEntry(string id) {
			object collectionLock = this._collectionLock;
			lock(collectionLock) {
				return this._entries.TryGetValue(id, out var entry) ? entry : null;
			}
		}

		public void Remove(string id) {
			// The cache is changed only if the removed entry held a form with a ClientId.
			if(this.RemoveEntry(id, out var clientId) && clientId != null) {
				this._formCache.RemoveKey(clientId);
			}
		}

		private bool RemoveEntry(string id, out string clientId) {
			object collectionLock = this._collectionLock;
			FormCollection.FormEntry entry;
			lock(collectionLock) {
				clientId = null;
				if(!this._entries.Remove(id, out entry)) {
					return false;
				}
			}
			// The form is read after the collection lock is released, so waiting on the entry's
			// semaphore does not hold up lookups of other entries.
			clientId = entry.GetForm()?.ClientId;
			return true;
		}

		public void Refresh(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form) {
			this._formCache.Refresh(form);
		}

		private FormCollection.FormEntry GetOrCreateEntry(string id) {
			object collectionLock = this._collectionLock;
			lock(collectionLock) {
				// Lookup and insertion happen under one lock, so concurrent callers for a new id
				// share the same entry.
				if(!this._entries.TryGetValue(id, out var entry)) {
					entry = (this._entries[id] = new FormEntry());
				}
				return entry;
			}
		}

		private readonly Dictionary<string, FormCollection.FormEntry> _entries = new Dictionary<string, FormEntry>();

		private readonly object _collectionLock = new object();

		private class FormEntry {
			/// <summary>
			/// Guards _form and allows one holder at a time.
			/// </summary>
			private readonly SemaphoreSlim _entrySemaphore = new SemaphoreSlim(1, 1);

			/// <summary>
			/// Serialises synchronisation operations and is separate from _entrySemaphore, so a
			/// long operation does not block reading or creating the form.
			/// </summary>
			private readonly SemaphoreSlim _formSynchronisationSemaphore = new SemaphoreSlim(1, 1);

			private Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal _form;

			public Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal GetForm() {
				return this._entrySemaphore.Run(() => this._form);
			}

			public void SetForm(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form) {
				this._entrySemaphore.Run(() => this._form = form);
			}

			public (Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form, bool wasCreated) GetOrCreateForm(Func<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> creator) {
				return this._entrySemaphore.Run(() => this.GetOrCreateFormUnsafe(creator));
			}

			/// <summary>
			/// The caller must hold _entrySemaphore, because the null check and the assignment are
			/// not atomic on their own.
			/// </summary>
			private (Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form, bool wasCreated) GetOrCreateFormUnsafe(Func<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> creator) {
				if(this._form == null) {
					this._form = creator();
					return (form: this._form, wasCreated: true);
				}
				return (form: this._form, wasCreated: false);
			}

			public Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal> GetFormAsync(CancellationToken cancellationToken) {
				return this._entrySemaphore.RunAsync(() => this._form, cancellationToken);
			}

			public Task<(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form, bool wasCreated)> GetOrCreateFormAsync(Func<CancellationToken, Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal>> asyncCreator, CancellationToken cancellationToken) {
				return this._entrySemaphore.RunAsync((CancellationToken token) => this.GetOrCreateFormUnsafeAsync(asyncCreator, token), cancellationToken);
			}

			private async Task<(Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal form, bool wasCreated)> GetOrCreateFormUnsafeAsync(Func<CancellationToken, Task<Pelravel.Responder.Records.Services.Internal.Model.Form.IFormInternal>> asyncCreator, CancellationToken cancellationToken) {
				if(this._form == null) {
					// The semaphore is held across the await, so a second caller waits rather than
					// creating a second form; if the creator throws, _form stays null and the next
					// call tries again.
					this._form = await asyncCreator(cancellationToken);
					return (form: this._form, wasCreated: true);
				}
				return (form: this._form, wasCreated: false);
			}

			public Task RunSynchronisationOperationAsync(Func<CancellationToken, Task> operation, CancellationToken cancellationToken) {
				return this._formSynchronisationSemaphore.RunAsync(operation, cancellationToken);
			}

			public Task<T> RunSynchronisationOperationAsync<T>(Func<CancellationToken, Task<T>> operation, CancellationToken cancellationToken) {
				return this._formSynchronisationSemaphore.RunAsync(operation, cancellationToken);
			}
		}
	}
}

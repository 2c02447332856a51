/*
 * On session load, reads all saved forms from storage, loads those not yet expired into the form
 * repository, then deletes the expired ones from storage. On unload, saves dirty forms from the
 * repository and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Services.Form.Repository;
using Pelravel.Responder.Records.Services.Internal.Util;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form
{
    public class LoadSavedFormService : ISessionAware
    {
        private readonly ISavedFormRepository _storage;
        private readonly IFormRepository _forms;

        public LoadSavedFormService(ISavedFormRepository storage, IFormRepository forms)
        {
            _storage = storage;
            _forms = forms;
        }

        public async Task LoadProvisioningAwareAsync(CancellationToken cancellationToken)
        {
            await LoadSavedFormsAsync(cancellationToken);
        }

        private async Task LoadSavedFormsAsync(CancellationToken cancellationToken)
        {
            var allSavedForms = await GetAllSaveForms();

            var now = DateTimeOffset.Now;
            // A form whose expiry equals the current time counts as expired; a null ExpiryDate
            // never matches here, so such forms never expire.
            var expiredForms = allSavedForms.Where(x => x.ExpiryDate <= now).ToList();
            // When nothing has expired the full list is reused as is; otherwise forms with no
            // expiry date or one later than now are kept.
            var unexpiredForms = expiredForms.Any() ? allSavedForms.Where(x => x.ExpiryDate is null || x.ExpiryDate > now).ToList() : allSavedForms;
           
            // Expired forms are removed only after every unexpired form has loaded; if a load
            // throws, the exception propagates and the expired forms stay in storage.
            await LoadSavedFormsAsync(unexpiredForms, cancellationToken);

            await RemoveExpiredSavedFormsAsync(expiredForms);
        }

        private async Task<List<SavedForm>> GetAllSaveForms()
        {
            return (await _storage.GetAllAsync()).ToList();
        }

        private Task LoadSavedFormsAsync(IEnumerable<SavedForm> savedForms, CancellationToken cancellationToken)
        {
            // All loads start at once and are awaited together.
            return Task.WhenAll(savedForms.Select(savedForm => _forms.LoadStoredAsync(savedForm, cancellationToken)));
        }

        private Task RemoveExpiredSavedFormsAsync(IEnumerable<SavedForm> savedForms)
        {
            return Task.WhenAll(savedForms.Select(RemoveExpiredSavedFormUnsafeAsync));
        }

        private Task RemoveExpiredSavedFormUnsafeAsync(SavedForm savedForm)
        {
            return _storage.RemoveAsync(savedForm.ClientId);
        }

        public Task UnloadAsync()
        {
            // Passes CancellationToken.None, so the save of dirty forms cannot be cancelled during
            // unload.
            return _forms.SaveDirtyAndClearAsync(CancellationToken.None);
        }
    }
}

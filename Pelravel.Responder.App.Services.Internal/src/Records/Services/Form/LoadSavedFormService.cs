/*
 * At session load, reads every saved form and loads into the form repository those that are not
 * both expired and sent. It then deletes the expired sent ones from storage. At unload, the
 * repository saves changed forms and clears itself.
 */
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Services.Form.Repository;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class LoadSavedFormService : ISessionAware
    {
        private readonly ISavedFormRepository _storage;
        private readonly IFormRepository _forms;
        private readonly ITimeProvider _timeProvider;

        public LoadSavedFormService(ISavedFormRepository storage,
            IFormRepository forms, 
            ITimeProvider timeProvider)
        {
            _storage = storage;
            _forms = forms;
            _timeProvider = timeProvider;
        }

        public async Task LoadProvisioningAwareAsync(CancellationToken cancellationToken)
        {
            await LoadSavedFormsAsync(cancellationToken);
        }

        private async Task LoadSavedFormsAsync(CancellationToken cancellationToken)
        {
            var savedForms = await GetAllSaveForms();
            // The time is taken once, so every form is judged against the same instant.
            var now = _timeProvider.GetUtcNow();

            // The list is materialised so the check runs once per form. When nothing has expired,
            // the full list is loaded as is.
            IEnumerable<SavedForm> expiredForms = savedForms.Where(IsExpiredAndSent).ToList();
            var formsToLoad = expiredForms.Any() ? savedForms.Where(x => !IsExpiredAndSent(x)).ToList() : savedForms;
            await LoadSavedFormsAsync(formsToLoad, cancellationToken);
            // Removal runs only after loading has finished, and it removes only forms that were
            // not loaded.
            await RemoveExpiredSavedFormsAsync(expiredForms);

            return;

            bool IsExpiredAndSent(SavedForm form)
            {
                // An expiry equal to now counts as expired. An expired form that has not been sent
                // is kept and loaded.
                if (form.ExpiryDate <= now)
                {
                    return form.SendStatus == SendStatus.Sent;
                }

                return false;
            }
        }

        private async Task<List<SavedForm>> GetAllSaveForms() =>
            (await _storage.GetAllAsync()).ToList();

        private Task LoadSavedFormsAsync(IEnumerable<SavedForm> savedForms, CancellationToken cancellationToken)
        {
            // All forms load concurrently, and the returned task completes once every load has
            // finished.
            return Task.WhenAll(savedForms.Select(savedForm => _forms.LoadStoredAsync(savedForm, cancellationToken)));
        }

        private Task RemoveExpiredSavedFormsAsync(IEnumerable<SavedForm> savedForms)
        {
            return Task.WhenAll(savedForms.Select(RemoveExpiredSavedFormUnsafeAsync));
        }

        private Task RemoveExpiredSavedFormUnsafeAsync(SavedForm savedForm) =>
            _storage.RemoveAsync(savedForm.ClientId);

        public Task UnloadAsync()
        {
            // Uses CancellationToken.None, so the final save of changed forms cannot be cancelled
            // from here.
            return _forms.SaveDirtyAndClearAsync(CancellationToken.None);
        }
    }
}

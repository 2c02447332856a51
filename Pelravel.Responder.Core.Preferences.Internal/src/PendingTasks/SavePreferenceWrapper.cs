/*
 * Keeps an in-memory preferences object and raises SaveRequested only when an update brings a
 * value unequal to the cached one. SaveAsync is separate and writes whatever the cache holds at
 * the moment it is called through the repository's PutAsync.
 */
using Pelravel.Responder.Core.Preferences.PendingTasks;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Preferences.Internal.PendingTasks
{
    public class SavePreferenceWrapper<T> : ISavePreferenceWrapper<T>
        where T : class
    {
        public event EventHandler? SaveRequested;

        public SavePreferenceWrapper(
            T preferences,
            IItemRepository<T> preferenceRepository)
        {
            PreferenceCache = preferences;
            PreferencesRepository = preferenceRepository;
        }

        public T PreferenceCache { get; private set; }
        public IItemRepository<T> PreferencesRepository { get; }

        public Task SaveAsync()
        {
            return PreferencesRepository.PutAsync(PreferenceCache);
        }

        public void UpdatePreference(T newPreferences)
        {
            // Static object.Equals treats both-null or the same reference as unchanged, otherwise
            // defers to T's Equals, so without an override a new but identical instance still
            // triggers a save request.
            if (!Equals(
                        PreferenceCache,
                        newPreferences))
            {
                PreferenceCache = newPreferences;
                RequestSave();
            }
        }

        public void RequestSave()
        {
            // With no subscriber attached the request is silently dropped and nothing is written.
            SaveRequested?.Invoke(
                this,
                EventArgs.Empty);
        }
    }
}

/*
 * Builds a service provider with the program's storage components rooted in a test folder, for
 * tests of storage and of parts that keep their data in it. AddStorage registers the storage
 * components, then swaps in SeededKeys as both key manager and repository manager and
 * FolderLocation as the location manager. The constructor adds the identity components and the
 * Evidence stream repository on top. Keys depend only on the seed, scope and name, so a second
 * host over the same folder and seed reads what the first wrote.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Key;
using Pelravel.Responder.Infrastructure.Storage.Internal.Manager;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using ItemType = Pelravel.Responder.Infrastructure.Logging.Scope.ItemType;

namespace Pelravel.Responder.Tests.Storage;

/// <summary>
/// Storage as the host registers it, rooted in a test folder. Two Windows-only pieces are replaced:
/// the app data folder (StorageLocationManager asks Windows for the app package) and the key store
/// (EncryptionKeyManager protects its key files with DPAPI).
/// </summary>
internal sealed class StorageTestHost : IDisposable
{
    /// <summary>
    /// encryptionType goes to the Encryption:StorageEncryptionType setting. The search host passes
    /// None, while AddStorage on its own defaults to Aes.
    /// </summary>
    public StorageTestHost(string root, string encryptionType, string keySeed = "keys")
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddIdentityInfrastructureComponents();
        AddStorage(services, root, encryptionType, keySeed);
        // Evidence is one singleton, and the same instance is returned whether it is asked for by
        // its class or as IStorageRepository.
        services.AddSingleton<Evidence>().AddSingleton<IStorageRepository>(p => p.GetRequiredService<Evidence>());
        Services = services.BuildServiceProvider();
    }

    /// <summary>
    /// Adds storage, as above, to the services of a test of a part that keeps its data in it.
    /// </summary>
    public static IServiceCollection AddStorage(IServiceCollection services, string root, string encryptionType = "Aes", string keySeed = "keys")
    {
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["Encryption:StorageEncryptionType"] = encryptionType })
            .Build();
        var keys = new SeededKeys(keySeed);

        services.AddSingleton<IConfiguration>(configuration).AddStorageInfrastructureComponents();
        // The removals come after AddStorageInfrastructureComponents so they drop its
        // registrations. One SeededKeys instance then serves both interfaces, so the keys the
        // repository manager loads are the ones the key manager returns.
        services.RemoveAll<IRepositoryManager>();
        services.RemoveAll<IEncryptionKeyManager>();
        services.AddSingleton<IEncryptionKeyManager>(keys).AddSingleton<IRepositoryManager>(keys);
        services.AddFileSystemStorageInfrastructureComponents();
        // Replace swaps the first registration of IStorageLocationManager, or adds one if there is
        // none, so it follows the file-system components.
        services.Replace(ServiceDescriptor.Singleton<IStorageLocationManager>(new FolderLocation(root)));
        return services;
    }

    public ServiceProvider Services { get; }

    public IStorageManager Manager => Services.GetRequiredService<IStorageManager>();

    /// <summary>
    /// Each call gives a new Notes repository over the shared object database, in the scope given,
    /// with items kept under their Id.
    /// </summary>
    public Notes NotesIn(RepositoryScope scope) =>
        new(scope, Services.GetRequiredService<IObjectDatabase>(), Services.GetRequiredService<ILogger<Notes>>());

    public Draft DraftNote() => new(Services.GetRequiredService<IObjectDatabase>(), Services.GetRequiredService<ILogger<Draft>>());

    public void Dispose() => Services.Dispose();

    public record Note(string Id, string Text);

    public enum EvidenceKind { Video }

    public class Notes(RepositoryScope scope, IObjectDatabase database, ILogger logger)
        : BaseCollectionRepositorySimple<Note>(scope, database, logger, ItemType.Note, "Records", "Notes")
    {
        protected override string GetId(Note value) => value.Id;
    }

    public class Draft(IObjectDatabase database, ILogger logger)
        : BaseCachedItemRepositoryVersioned<Note>(RepositoryScope.UserInAgency, database, logger, ItemType.Note, "Records", "Draft");

    public class Evidence(IStreamDatabase database, IStreamEncryption encryption, ILogger<Evidence> logger)
        : BaseStreamRepositoryWithIds<EvidenceKind>(RepositoryScope.UserInAgency, database, encryption, "Evidence", logger);

    private sealed class FolderLocation(string root) : IStorageLocationManager
    {
        public string AppDataDirectory => root;
        public string AppTempDataDirectory => CreateAppDataSubDirectory("temp");
        /// <summary>
        /// Directory.CreateDirectory creates missing folders and returns an existing one as it is,
        /// so these calls can repeat. Temp folders live under root/temp.
        /// </summary>
        public string CreateAppDataSubDirectory(string name) => Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        public string CreateTempDataSubDirectory(string name) => Directory.CreateDirectory(Path.Combine(AppTempDataDirectory, name)).FullName;
    }

    /// <summary>A key per scope and name, derived from the seed, as the key files would give.</summary>
    private sealed class SeededKeys(string seed) : IEncryptionKeyManager, IRepositoryManager
    {
        /// <summary>
        /// Holds one key per scope. Loading a scope again replaces its key, and asking for a scope
        /// never loaded throws from the dictionary indexer.
        /// </summary>
        private readonly Dictionary<RepositoryScope, IEncryptionKey> _keys = new();

        public IAwaitableCondition GlobalEncryptionAvailable { get; } = new AwaitableCondition();
        public IEncryptionKey GetKeyForScope(RepositoryScope scope) => _keys[scope];
        public async Task LoadGlobalRepository()
        {
            await Load(RepositoryScope.Global, "Global");
            // Set only after the global key is stored, so anything waiting on it can then ask for
            // that key.
            GlobalEncryptionAvailable.Set();
        }

        public Task LoadAgencyRepository(string agency) => Load(RepositoryScope.Agency, agency);
        public Task LoadUserOnlyRepository(string user) => Load(RepositoryScope.UserOnly, user);
        /// <summary>
        /// Example: agency agency and user alice give the name agency/alice, which is hashed
        /// together with the seed and UserInAgency.
        /// </summary>
        public Task LoadUserInAgencyRepository(string agency, string user) => Load(RepositoryScope.UserInAgency, agency + "/" + user);
        /// <summary>
        /// Unloading keeps the keys, and a later load of the same scope and name derives the same
        /// key again.
        /// </summary>
        public Task UnloadGlobalRepository() => Task.CompletedTask;
        public Task UnloadAgencyRepository() => Task.CompletedTask;
        public Task UnloadUserOnlyRepository() => Task.CompletedTask;
        public Task UnloadUserInAgencyRepository() => Task.CompletedTask;

        private Task Load(RepositoryScope scope, string name)
        {
            // SHA-256 of the seed, the scope's name and the load name gives a 32-byte key,
            // identical on every run for the same inputs.
            _keys[scope] = new EncryptionKey(SHA256.HashData(Encoding.UTF8.GetBytes(seed + scope + name)), name);
            return Task.CompletedTask;
        }
    }
}

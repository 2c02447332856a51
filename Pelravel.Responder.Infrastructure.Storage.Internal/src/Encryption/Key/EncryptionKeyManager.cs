/*
 * Loads or creates one symmetric key per repository scope and returns the current key for a scope.
 * Each key lives in a file under the scope's base path. The file holds random entropy followed by
 * the key JSON, protected with Windows data protection using that entropy. The stored verify
 * string must equal the expected agency or user name when loaded. Global loading sets
 * GlobalEncryptionAvailable on success and fails it on error. Agency and user keys are replaced on
 * each load and cleared on unload, while the global key stays loaded after unload.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Manager;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Security;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Key;

public class EncryptionKeyManager : IRepositoryManager, IEncryptionKeyManager
{
    /// <summary>
    /// Compared against the HResult of a failed Protect call; a match raises
    /// EncryptionSetupException with true instead of false.
    /// </summary>
    private const int SEC_E_DELEGATION_REQUIRED = unchecked((int)0x80090345);
    private readonly IDatabaseLocationGenerator _locationGenerator;
    private readonly ILogger<EncryptionKeyManager> _logger;
    private readonly DataProtectionScope _dataProtectionScope;

    private const string GlobalVerificationName = "Global";
    private const string KeyDirectory = "Meta";
    private const string KeyFilename = "Protect.dat";
    /// <summary>
    /// Length of the random prefix written before the protected key. LoadKeyAsync reads back
    /// exactly this many bytes, so both sides must agree.
    /// </summary>
    private const int EntropyLength = 16;

    private IEncryptionKey _globalKey;
    private IEncryptionKey _currentAgencyKey;
    private IEncryptionKey _currentUserOnlyKey;
    private IEncryptionKey _currentUserInAgencyKey;

    public EncryptionKeyManager(IDatabaseLocationGenerator locationGenerator,
        ILogger<EncryptionKeyManager> logger)
    {
        _locationGenerator = locationGenerator;
        _logger = logger;
        GlobalEncryptionAvailable = new AwaitableCondition();
    }

    public IAwaitableCondition GlobalEncryptionAvailable { get; }

    /// <summary>
    /// Returns null for a scope whose key has not been loaded or was unloaded; an undefined enum
    /// value throws.
    /// </summary>
    public IEncryptionKey GetKeyForScope(RepositoryScope scope)
    {
        switch (scope)
        {
            case RepositoryScope.Global:
                return _globalKey;
            case RepositoryScope.Agency:
                return _currentAgencyKey;
            case RepositoryScope.UserOnly:
                return _currentUserOnlyKey;
            case RepositoryScope.UserInAgency:
                return _currentUserInAgencyKey;
            default:
                throw new ArgumentOutOfRangeException(nameof(scope), scope, null);
        }
    }

    public async Task LoadGlobalRepository()
    {
        try
        {
            _globalKey = await LoadOrCreateKeyAsync(
                _locationGenerator.GenerateGlobalBasePath(),
                GlobalVerificationName,
                RepositoryScope.Global);

            // Set only after the key field is assigned, so any waiter released here finds the
            // global key loaded.
            GlobalEncryptionAvailable.Set();
        }
        catch (Exception e)
        {
            GlobalEncryptionAvailable.Fail(e);
            // Rethrown after failing the condition, so both the caller and any waiters see the
            // same error.
            throw;
        }
    }

    public Task UnloadGlobalRepository()
    {
        return Task.CompletedTask;
    }

    public async Task LoadAgencyRepository(string agency)
    {
        _currentAgencyKey = await LoadOrCreateKeyAsync(
            _locationGenerator.GenerateAgencyBasePath(agency),
            agency,
            RepositoryScope.Agency);
    }

    public Task UnloadAgencyRepository()
    {
        _currentAgencyKey = null;
        return Task.CompletedTask;
    }

    public async Task LoadUserOnlyRepository(string user)
    {
        _currentUserOnlyKey = await LoadOrCreateKeyAsync(
            _locationGenerator.GenerateUserOnlyBasePath(user),
            user,
            RepositoryScope.UserOnly);
    }

    public Task UnloadUserOnlyRepository()
    {
        _currentUserOnlyKey = null;
        return Task.CompletedTask;
    }

    public async Task LoadUserInAgencyRepository(string agency, string user)
    {
        _currentUserInAgencyKey = await LoadOrCreateKeyAsync(
            _locationGenerator.GenerateUserInAgencyBasePath(agency, user),
            user,
            RepositoryScope.UserInAgency);
    }

    public Task UnloadUserInAgencyRepository()
    {
        _currentUserInAgencyKey = null;
        return Task.CompletedTask;
    }

    private async Task<IEncryptionKey> LoadOrCreateKeyAsync(string directoryPath, string verify,
        RepositoryScope scope)
    {
        _logger.LogInformation("Loading encryption key.");

        var filename = GenerateFileName(directoryPath);

        // Whether the file exists decides the path. An existing file must decrypt and verify;
        // otherwise a new key is generated and written.
        var key = File.Exists(filename)
            ? await LoadKeyAsync(filename, verify, scope)
            : await CreateKeyAsync(filename, verify);

        _logger.LogInformation("Successfully loaded encryption key.");

        return key;
    }

    private async Task<IEncryptionKey> CreateKeyAsync(string filename, string verify)
    {
        using Aes aes = Aes.Create();

        var entropy = GenerateRandomEntropy(EntropyLength);

        // The key is read from a newly created Aes instance, which generates random key bytes.
        var key = new EncryptionKey(aes.Key, verify);
        var keyJson = SerializeKey(key);
        var protectedJson = ProtectData(keyJson, entropy);

        // CreateNew throws if the file appeared after the existence check, so an existing key file
        // is not overwritten.
        using (var fileStream = new FileStream(filename, FileMode.CreateNew, FileAccess.Write))
        {
            // The file layout is the entropy bytes followed by the protected JSON up to the end,
            // as LoadKeyAsync reads it.
            await fileStream.WriteAsync(entropy, 0, entropy.Length);
            await fileStream.WriteAsync(protectedJson, 0, protectedJson.Length);
        }

        return key;
    }

    private byte[] ProtectData(byte[] unprotectedData, byte[] entropy)
    {
        try
        {
            return ProtectedData.Protect(unprotectedData, entropy, _dataProtectionScope);
        }
        catch (CryptographicException e)
        {
            if (e.HResult == SEC_E_DELEGATION_REQUIRED)
            {
                throw new EncryptionSetupException(true);
            }

            throw new EncryptionSetupException(false);
        }
    }

    private async Task<IEncryptionKey> LoadKeyAsync(string filename, string verify,
        RepositoryScope scope)
    {
        using var fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

        // Reads the fixed-length prefix that CreateKeyAsync wrote; everything after it is the
        // protected blob.
        var entropy = await fileStream.ReadExactlyAsync(EntropyLength);
        var protectedBytes = await fileStream.ReadToEndAsync();

        // Uses the stored entropy. An altered file or a different protection context makes
        // Unprotect throw a CryptographicException.
        var unprotectedBytes = ProtectedData.Unprotect(
            protectedBytes,
            entropy,
            _dataProtectionScope);

        var key = DeserializeKey(unprotectedBytes);

        // Rejects a key whose verify string differs from the expected name, for example one user's
        // file placed under another user's path.
        if (key.Verify != verify)
        {
            _logger.LogError("Could not load key, expected {expected} but found {found}", verify, key.Verify);
            throw new ResponderSecurityException($"Unable to verify encryption key for scope {scope}");
        }

        return key;
    }

    private byte[] GenerateRandomEntropy(int length)
    {
        return RandomNumberGenerator.GetBytes(length);
    }

    private byte[] SerializeKey(EncryptionKey key)
    {
        return JsonSerializer.SerializeToUtf8Bytes(key);
    }

    private EncryptionKey DeserializeKey(byte[] data)
    {
        return JsonSerializer.Deserialize<EncryptionKey>(data);
    }

    private string GenerateFileName(string directoryPath)
    {
        var keyDir = Path.Combine(directoryPath, KeyDirectory);

        // Creates the Meta directory if it is absent, so that a first-time create can write the
        // file; if it already exists, this has no effect.
        Directory.CreateDirectory(keyDir);
        return Path.Combine(keyDir, KeyFilename);
    }
}

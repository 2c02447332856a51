/*
 * Registers the storage layer's singletons and binds the "Encryption" configuration section to
 * EncryptionSettings. Each concrete stream encryption is registered by its own type.
 * IStreamEncryption is then resolved through a factory that reads the bound settings and returns
 * one of those registrations.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Key;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Settings;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Xts;
using Pelravel.Responder.Infrastructure.Storage.Internal.Manager;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    /// <summary>
    /// Adds the storage manager, the JSON object database and the stream encryption that the
    /// "Encryption" settings select, with the key manager that loads a key per repository scope.
    /// The stream database and its locations come from the file-system storage registration.
    /// </summary>
    public static IServiceCollection AddStorageInfrastructureComponents(this IServiceCollection services)
    {
        // GetStreamEncryption reads these bound settings when IStreamEncryption is first resolved.
        services.AddOptions<EncryptionSettings>().BindConfiguration("Encryption");

        services.AddSingleton<IStorageLocationManager, IShutdownAware, StorageLocationManager>();
        services.AddSingleton<IStorageManager, StorageManager>();
        services.AddSingleton<IStorageFormatChecker, StorageFormatChecker>();
        services.AddSingleton<IObjectDatabase, JsonObjectDatabase>();

        services.AddSingleton<IEncryptionKeyManager, IRepositoryManager, EncryptionKeyManager>();
        services.AddSingleton<AesStreamEncryption>();
        services.AddSingleton<XtsStreamEncryption>();
        services.AddSingleton<ContentTypeSensitiveAesStreamEncryption>();
        services.AddSingleton<NoStreamEncryption>();
        // Because this is a singleton factory, the settings are read and the implementation chosen
        // once, at the first resolve. Later resolves get that same instance.
        services.AddSingleton<IStreamEncryption>(GetStreamEncryption);
        services.AddSingleton<IShutdownAware, LoggingEncryptionManager>();
        return services;
    }

    private static IStreamEncryption GetStreamEncryption(IServiceProvider provider)
    {
        return GetStreamEncryption<IStreamEncryption, ContentTypeSensitiveAesStreamEncryption, NoStreamEncryption>(provider);
    }

    /// <summary>
    /// With StorageEncryptionType None this returns the TNoneImplementation registration, and with
    /// Aes the TAesImplementation registration. Through the wrapper above, Aes yields
    /// ContentTypeSensitiveAesStreamEncryption. Both type arguments must be registered by their own
    /// types, since GetService returns null for an unregistered type.
    /// </summary>
    private static TInterface GetStreamEncryption<TInterface, TAesImplementation, TNoneImplementation>(
        IServiceProvider provider)
        where TAesImplementation : TInterface
        where TNoneImplementation : TInterface
    {
        var encryptionSettings = provider
            .GetRequiredService<IOptions<EncryptionSettings>>()
            .Value;
        
        switch (encryptionSettings.StorageEncryptionType)
        {
            case EncryptionType.None:
                return provider.GetService<TNoneImplementation>();
            case EncryptionType.Aes:
                return provider.GetService<TAesImplementation>();
        }

        // Any value other than None or Aes ends here with ArgumentOutOfRangeException, so adding
        // an EncryptionType member needs a matching case.
        throw new ArgumentOutOfRangeException();
    }
}

using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Settings;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    private static IStreamEncryption GetStreamEncryption(IServiceProvider provider)
    {
        return GetStreamEncryption<IStreamEncryption, ContentTypeSensitiveAesStreamEncryption, NoStreamEncryption>(provider);
    }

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
                return (TInterface)provider.GetService<TNoneImplementation>();
            case EncryptionType.Aes:
                return (TInterface)provider.GetService<TAesImplementation>();
        }

        throw new ArgumentOutOfRangeException();
    }
}

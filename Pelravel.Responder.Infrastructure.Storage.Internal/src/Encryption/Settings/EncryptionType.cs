/*
 * Names the encryption choices available in settings: none or AES.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Settings;

public enum EncryptionType
{
    None,
    Aes,
}

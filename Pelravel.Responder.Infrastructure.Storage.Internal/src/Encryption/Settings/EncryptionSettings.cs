/*
 * Holds the encryption type that storage is configured to use.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Settings;

public class EncryptionSettings
{
    public EncryptionType StorageEncryptionType { get; set; }
    }

/*
 * Stores evidence streams under the "Evidence" name in the encrypted flashcache scope, with the
 * base class handling storage and encryption. This class maps each representation to its stream
 * type name and supplies the list of types. It also answers file-size queries by opening a stored
 * stream and reading its Length.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;

/// This will be used to load Evidence from disk flashcache storage.
public class EvidenceRepository : BaseStreamRepositoryWithIds<EvidenceRepresentation>, IEvidenceRepository
{
    public EvidenceRepository(
        IStreamDatabase database,
        IStreamEncryption streamEncryption,
        ILogger<EvidenceRepository> logger)
        : base(RepositoryScope.EncryptedFlashcache,
            database,
            streamEncryption,
            "Evidence",
            logger)
    {
    }

    /// <summary>
    /// Only Full, Thumbnail and Placeholder have names here. ContentLink or any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    protected override string ToTypeName(EvidenceRepresentation type)
    {
        return type switch
        {
            EvidenceRepresentation.Full => "FullData",
            EvidenceRepresentation.Thumbnail => "ThumbnailData",
            EvidenceRepresentation.Placeholder => "PlaceholderData",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Unexpected EvidenceRepresentation")
        };
    }

    protected override IEnumerable<EvidenceRepresentation> GetTypes()
    {
        return EvidenceRepresentationUtils.GetStreamValues();
    }

    public async Task<FileSize> GetFileSizeAsync(EvidenceRepresentation representation, string id)
    {
        // If GetAsync never invokes the callback, the result is FileSize.FromBytes(0).
        long bytes = 0;

        await GetAsync(representation, id, stream =>
        {
            // The length is copied into the outer local because the callback can return only a
            // Task.
            bytes = stream.Length;
            return Task.CompletedTask;
        });

        return FileSize.FromBytes(bytes);
    }
}

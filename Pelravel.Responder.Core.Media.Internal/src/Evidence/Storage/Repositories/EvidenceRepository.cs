/*
 * Stores evidence representation data as encrypted, user-scoped streams, one stream type per
 * representation. ToTypeName maps a representation to the stream name the base repository uses,
 * and GetFileSizeAsync reads a stream's length to report its size.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories
{
    public class EvidenceRepository : BaseStreamRepositoryWithIds<EvidenceRepresentation>, IEvidenceRepository
    {
        public EvidenceRepository(IStreamDatabase database, IStreamEncryption streamEncryption,
            ILogger<EvidenceRepository> logger)
            : base(RepositoryScope.UserInAgency, database, streamEncryption, "Evidence", logger)
        {
        }

        /// <summary>
        /// Only Full, Thumbnail and Placeholder have a stream name; Description, ContentLink or
        /// any other value throws.
        /// </summary>
        protected override string ToTypeName(EvidenceRepresentation type)
        {
            return type switch
            {
                EvidenceRepresentation.Full => "FullData",
                EvidenceRepresentation.Thumbnail => "ThumbnailData",
                EvidenceRepresentation.Placeholder => "PlaceholderData",
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Unexpected EvidenceRepresentation"),
            };
        }

        protected override IEnumerable<EvidenceRepresentation> GetTypes()
        {
            return EvidenceRepresentationUtils.GetStreamValues();
        }

        public async Task<FileSize> GetFileSizeAsync(EvidenceRepresentation representation, string id)
        {
            // If the callback is not invoked, the result is zero bytes.
            var bytes = 0L;

            await GetAsync(representation, id, stream =>
            {
                bytes = stream.Length;
                return Task.CompletedTask;
            });

            return FileSize.FromBytes(bytes);
        }
    }
}

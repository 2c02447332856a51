/*
 * Stores SavedNote records per user in the Records/Notes collection, keyed by ClientId. It uses
 * the versioned base repository and, unlike the form repository, registers no upgrade steps.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Records.Services.Internal.Repositories {
	public class SavedNoteRepository : BaseCollectionRepositoryVersioned<SavedNote>, ISavedNoteRepository {
		public SavedNoteRepository(IObjectDatabase database, ILogger<SavedNoteRepository> logger)
			: base(RepositoryScope.Users, database, logger, ItemType.RecordNote, "Records", "Notes", true) {
		}

		protected override string GetId(SavedNote value) => value.ClientId;
	}
}

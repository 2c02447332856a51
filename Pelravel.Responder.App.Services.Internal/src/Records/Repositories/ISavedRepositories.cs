/*
 * The stores of saved forms and saved notes, each a collection repository keyed by client id.
 */
using Pelravel.Responder.Infrastructure.Storage.Repositories;

namespace Pelravel.Responder.App.Services.Internal.Records.Repositories;

public interface ISavedFormRepository : ICollectionRepository<SavedForm>
{
}

public interface ISavedNoteRepository : ICollectionRepository<SavedNote>
{
}

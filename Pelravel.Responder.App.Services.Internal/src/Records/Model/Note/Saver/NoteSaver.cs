/*
 * Writes or deletes an offline note through the saved-note repository and turns the outcome into a
 * status, so callers never receive an exception from a save.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note.Saver;

using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;
using Microsoft.Extensions.Logging;


public class NoteSaver(
    ILogger<NoteSaver> logger,
    ISavedNoteRepository repository
    ) : INoteSaver
{

    public async Task<SaveResultStatus> SaveAsync(SavedNote saved, CancellationToken cancellationToken)
    {
        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            // A note marked for pending deletion is removed by its client id rather than written.
            if (saved.DeleteStatus == DeleteStatus.DeletedServer)
            {
                await repository.RemoveAsync(saved.ClientId);
                return SaveResultStatus.Deleted;
            }
            await repository.PutAsync(saved);
            return SaveResultStatus.Saved;
        }
        catch (OperationCanceledException)
        {
            // Cancellation has its own status and is not logged as an error.
            return SaveResultStatus.Cancelled;
        }
        catch (Exception exception)
        {
            logger.LogError(exception, "Failed to save note");
            return SaveResultStatus.Failed;
        }
    }
}

/*
 * Stores a saved note through the repository, or removes it when it is marked deleted, and reports
 * the outcome as a status instead of throwing.
 */
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note.Saver;

public class NoteSaver : INoteSaver
{
    private readonly ISavedNoteRepository _repository;

    public NoteSaver(ISavedNoteRepository repository)
    {
        _repository = repository;
    }

    public async Task<SaveResultStatus> SaveAsync(SavedNote saved, CancellationToken cancellationToken)
    {
        try
        {
            // A token that is already cancelled yields Cancelled through the catch below. Any
            // other exception from the repository yields Failed.
            cancellationToken.ThrowIfCancellationRequested();
            // A note already marked Deleted is removed by its ClientId rather than stored.
            if (saved.DeleteStatus == DeleteStatus.Deleted)
            {
                await _repository.RemoveAsync(saved.ClientId);
                return SaveResultStatus.Deleted;
            }

            await _repository.PutAsync(saved);
            return SaveResultStatus.Saved;
        }
        catch (OperationCanceledException)
        {
            return SaveResultStatus.Cancelled;
        }
        catch (Exception)
        {
            return SaveResultStatus.Failed;
        }
    }
}

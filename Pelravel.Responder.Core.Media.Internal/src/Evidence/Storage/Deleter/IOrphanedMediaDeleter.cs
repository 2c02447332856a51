/*
 * Deletes stored media whose ids are not in the known set.
 */
namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Deleter;

public interface IOrphanedMediaDeleter
{
    Task DeleteOrphanedMediaAsync(ISet<string> knownIds, CancellationToken cancellationToken);
}

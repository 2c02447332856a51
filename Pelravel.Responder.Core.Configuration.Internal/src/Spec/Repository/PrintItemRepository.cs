/*
 * Keeps print templates and print resources as agency-scoped streams under the "PrintItems" name,
 * with stream encryption supplied to the base class, and keys them by item type and id. ToTypeName
 * gives the base class a name for each PrintItemType. The lookup methods let a caller ask for an
 * item under an expected type and still find it if it was stored under another type.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;

public class PrintItemRepository : BaseStreamRepositoryWithIds<PrintItemType>, IPrintItemRepository
{
    public PrintItemRepository(
        IStreamDatabase database,
        IStreamEncryption streamEncryption,
        ILogger<PrintItemRepository> logger)
        : base(RepositoryScope.Agency, database, streamEncryption, "PrintItems", logger)
    {
    }

    protected override string ToTypeName(PrintItemType type) =>
        type switch
        {
            PrintItemType.Template => "Template",
            PrintItemType.Resource => "Resource",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, "Unexpected PrintItemType")
        };

    public Task<Stream> FindAndOpenReadStreamAsync(PrintItemType expectedType, string id)
    {
        var matchingType = FindMatchingTypeWithId(expectedType, id);
        // A match under a different type is still opened; the mismatch only produces a warning.
        if (!Equals(expectedType, matchingType))
        {
            _logger.LogWarning("Print item not found in expected location: {expected}, actual: {matchingType}",
                expectedType, matchingType);
        }

        return OpenReadStreamAsync(matchingType, id);
    }

    public PrintItemType FindMatchingTypeWithId(PrintItemType expectedType, string id)
    {
        // The enum values are ordered so that expectedType is tried first, because false sorts
        // before true and OrderBy is stable, so the others keep enum order. The first type under
        // which the id exists is then taken. Casting to nullable lets FirstOrDefault return null
        // when nothing matches, and that null becomes a FileNotFoundException.
        return Enum.GetValues<PrintItemType>()
            .OrderBy(x => x != expectedType)
            .Select(x => (PrintItemType?)x)
            .FirstOrDefault(x => IdExists(x!.Value, id))
            ?? throw new FileNotFoundException($"Print item not found: {id}");
    }
}

/*
 * Guards a repository scope against a change of stored format by comparing the database's current
 * format with the one recorded under Meta/Format for that scope. The first check on a scope
 * records the current format. Later checks throw DatabaseFormatException, carrying both formats as
 * strings, whenever the two differ.
 */
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Manager;

public class StorageFormatChecker : IStorageFormatChecker
{
    private static readonly string[] s_path = ["Meta"];
    private const string Id = "Format";

    private readonly IObjectDatabase _objectDatabase;

    public StorageFormatChecker(IObjectDatabase objectDatabase)
    {
        _objectDatabase = objectDatabase;
    }

    public async Task CheckFormatAsync(RepositoryScope scope)
    {
        DatabaseFormat currentFormat = await _objectDatabase.GetDatabaseFormatAsync(scope);
        DatabaseFormat? lastFormat = await _objectDatabase.TryGetAsync<DatabaseFormat>(scope, s_path, Id);

        // A missing record is treated as a first run, so nothing is compared.
        if (lastFormat != null)
        {
            if (!currentFormat.Equals(lastFormat))
            {
                throw new DatabaseFormatException(scope, currentFormat.ToString(),
                    lastFormat.ToString());
            }
        }
        else
        {
            await _objectDatabase.PutAsync(scope, s_path, Id, currentFormat);
        }
    }
    }

using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Manager;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Microsoft.Extensions.DependencyInjection;

public static class FileSystemStorageServiceCollectionExtension
{
    /// <summary>
    /// Adds the file-system stream database, with one database location per repository scope under
    /// the app data directory.
    /// </summary>
    public static IServiceCollection AddFileSystemStorageInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<FileBaseDatabaseLocationManager>();
        services.AddSingleton<IRepositoryManager, IFileDatabaseLocationManager, IDatabaseLocationGenerator, FileDatabaseLocationManager>();
        services.AddSingleton<IStreamDatabase, FileSystemDatabase>();
        return services;
    }
}

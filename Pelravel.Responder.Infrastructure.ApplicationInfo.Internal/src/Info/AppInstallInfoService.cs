/*
 * Keeps the app install record in memory while global storage is loaded. Loading reads the record
 * from the repository and, when none exists yet, creates and saves a new one; unloading drops the
 * in-memory copy. AppInstallationInfo is null before the first load and after an unload.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    public class AppInstallInfoService: IAppInstallInfoService, IGlobalStorageComponent
    {
        private readonly ILogger<AppInstallInfoService> _logger;
        private readonly IAppInstallInfoRepository _appInstallRepository;

        private SavedAppInstallInfo _appInstallInfo;

        public IAppInstallInfo AppInstallationInfo => _appInstallInfo;

        public AppInstallInfoService(IAppInstallInfoRepository appInstallRepository, ILogger<AppInstallInfoService> logger)
        {
            _appInstallRepository = appInstallRepository;
            _logger = logger;
        }

        public async Task LoadGlobalStorageAsync()
        {
            _appInstallInfo = await _appInstallRepository.TryGetAsync();
            // The property reads the field just assigned, so a null from TryGetAsync leads here;
            // the default record is persisted so that the next load finds it.
            if (AppInstallationInfo == null)
            {
                _appInstallInfo = new SavedAppInstallInfo();
                await _appInstallRepository.PutAsync(_appInstallInfo);
            }
        }

        public Task UnloadGlobalStorageAsync()
        {
            _appInstallInfo = null;
            return Task.CompletedTask;
        }
    }
}

/*
 * Holds the agency liveness, agency type and biometric-unlock flag in memory and mirrors them to
 * IAgencyInfoRepository. Values come from three sources: the stored record at startup, the
 * available spec plus the feature service after provisioning, and fixed defaults on logout. Each
 * update runs through a single-slot semaphore via RunAsync, while a separate lock guards the three
 * fields for readers. Subscribers to AgencyInfoChanged are told only when at least one value
 * actually differs from before.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.PackageInfos;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Package;

public class AgencyInfoService : IAgencyInfoService, ISessionAware, IGlobalStorageComponent
{
    /// <summary>
    /// Raised with empty args after a save has finished, outside the lock, and only when an update
    /// changed one of the three values.
    /// </summary>
    public event EventHandler? AgencyInfoChanged;

    private readonly ISpecService _specService;
    private readonly IAgencyInfoRepository _agencyInfoRepository;
    private readonly IFeatureService _featureService;

    /// <summary>
    /// Guards the three fields so that property reads see one consistent set; it is held only for
    /// reads and assignments, never across an await.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Capacity one, so a spec update, a storage load and a logout reset cannot interleave their
    /// compare, save and notify steps.
    /// </summary>
    private readonly SemaphoreSlim _updateSemaphore = new(1, 1);

    private AgencyLiveness _agencyLiveness;
    private AgencyType _agencyType;
    private bool _allowsBiometricUnlock;

    public AgencyInfoService(ISpecService specService, IAgencyInfoRepository agencyInfoRepository, IFeatureService featureService)
    {
        _specService = specService;
        _agencyInfoRepository = agencyInfoRepository;
        _featureService = featureService;
    }

    public AgencyLiveness AgencyLiveness
    {
        get { lock (_lock) return _agencyLiveness; }
    }
    public AgencyType AgencyType
    {
        get { lock (_lock) return _agencyType; }
    }
    public bool AllowsBiometricUnlock
    {
        get { lock (_lock) return _allowsBiometricUnlock; }
    }

    /// <summary>
    /// Does nothing when the spec service has no spec available yet.
    /// </summary>
    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        await _updateSemaphore.RunAsync(UpdateAgencyInfoFromSpecAsync, token);
    }

    public async Task LoadGlobalStorageAsync()
    {
        // Read outside the semaphore; null when nothing has been stored, in which case the current
        // in-memory values stay as they are.
        var persistentAgencyInfo = await _agencyInfoRepository.TryGetAsync();

        await _updateSemaphore.RunAsync(async () =>
        {
            if (persistentAgencyInfo is not null)
            {
                // attemptSave is false because these values were just read from storage, so
                // writing them back would only repeat the same record.
                await UpdateAgencyInfoAsync(persistentAgencyInfo.AgencyLiveness, persistentAgencyInfo.AgencyType, persistentAgencyInfo.AllowsBiometricLogin, false);
            }
        });
    }

    /// <summary>
    /// Resets to fixed values (Live, Unknown, biometrics off). These are saved, and
    /// AgencyInfoChanged fires if they differ from the current ones.
    /// </summary>
    public Task LoggingOutAsync()
    {
        return _updateSemaphore.RunAsync(() =>
        {
            return UpdateAgencyInfoAsync(AgencyLiveness.Live, AgencyType.Unknown, false);
        });
    }

    private async Task UpdateAgencyInfoFromSpecAsync()
    {
        var spec = _specService.AvailableSpec;
        if (spec is not null)
        {
            var packageInfo = spec.PackageInfo;
            var agencyLiveness = packageInfo.AgencyLiveness;
            var agencyType = packageInfo.AgencyType;
            // The biometric flag comes from the feature service, not from the package info.
            var allowsBiometricUnlock = _featureService.IsBiometricsEnabled();

            await UpdateAgencyInfoAsync(agencyLiveness, agencyType, allowsBiometricUnlock);
        }
    }

    /// <summary>
    /// Compares and assigns under the lock, then saves and notifies outside it. Example: current
    /// Live/Unknown/false updated to Live/Unknown/true makes valueChanged true, so the record is
    /// saved and the event fires. Passing the same values again still saves but raises nothing.
    /// </summary>
    private async Task UpdateAgencyInfoAsync(AgencyLiveness agencyLiveness, AgencyType agencyType, bool allowsBiometricUnlock, bool attemptSave = true)
    {
        bool valueChanged;
        lock (_lock)
        {
            valueChanged = _agencyLiveness != agencyLiveness
                               || _agencyType != agencyType
                               || allowsBiometricUnlock != _allowsBiometricUnlock;

            _agencyLiveness = agencyLiveness;
            _agencyType = agencyType;
            _allowsBiometricUnlock = allowsBiometricUnlock;
        }

        // The save happens whenever attemptSave is true, even if no value changed.
        if (attemptSave) await SaveAgencyInfoAsync();
        if (valueChanged)
        {
            AgencyInfoChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private async Task SaveAgencyInfoAsync()
    {
        var savedAgencyInfo = new SavedAgencyInfo();
        // The snapshot is copied under the lock so the stored record always holds one consistent
        // set of values.
        lock (_lock)
        {
            savedAgencyInfo.AgencyLiveness = _agencyLiveness;
            savedAgencyInfo.AgencyType = _agencyType;
            savedAgencyInfo.AllowsBiometricLogin = _allowsBiometricUnlock;
        }

        await _agencyInfoRepository.PutAsync(savedAgencyInfo);
    }
}

/*
 * Holds the agency's liveness, type and biometric-unlock flag in memory behind a lock. The values
 * come from the spec's package info and the feature service when provisioning loads, and from the
 * saved SavedAgencyInfo when global storage loads. On logout they are reset to Unknown, None and
 * false. Every update runs through the single-slot _updateSemaphore and is saved to the
 * repository, except when it was loaded from there. AgencyInfoChanged is raised only when a value
 * differs.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Package;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Package;

public class AgencyInfoService : IAgencyInfoService, ISessionAware, IGlobalStorageComponent
{
    /// <summary>
    /// Guards the three fields; each getter and each update takes this lock.
    /// </summary>
    private readonly object _lock = new();
    private readonly ISpecService _specService;
    private readonly IAgencyInfoRepository _agencyInfoRepository;
    private readonly IFeatureService _featureService;
    private readonly SemaphoreSlim _updateSemaphore = new(1, 1);
    private AgencyLiveness _agencyLiveness;
    private AgencyType _agencyType;
    private bool _allowsBiometricUnlock;

    public AgencyInfoService(
        ISpecService specService, 
        IAgencyInfoRepository agencyInfoRepository,
        IFeatureService featureService)
    {
        _specService = specService;
        _agencyInfoRepository = agencyInfoRepository;
        _featureService = featureService;
    }

    public AgencyLiveness AgencyLiveness
    {
        get
        {
            lock (_lock)
            {
                return _agencyLiveness;
            }
        }
    }

    public AgencyType AgencyType
    {
        get
        {
            lock (_lock)
            {
                return _agencyType;
            }
        }
    }

    public bool AllowsBiometricUnlock
    {
        get
        {
            lock (_lock)
            {
                return _allowsBiometricUnlock;
            }
        }
    }

    public event EventHandler? AgencyInfoChanged;

    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        await _updateSemaphore.RunAsync(UpdateAgencyInfoFromSpecAsync, token);
    }

    public async Task LoadGlobalStorageAsync()
    {
        // The repository is read before the semaphore is entered, and a missing record leaves the
        // values untouched. Saving is skipped because these values just came from storage.
        SavedAgencyInfo? info = await _agencyInfoRepository.TryGetAsync();

        await _updateSemaphore.RunAsync(async () =>
        {
            if (info != null)
            {
                await UpdateAgencyInfoAsync(info.AgencyLiveness, info.AgencyType, info.AllowsBiometricLogin, false);
            }
        });
    }

    public Task LoggingOutAsync()
    {
        // Saves the reset values even when they were already the defaults; the event fires only if
        // something changed.
        return _updateSemaphore.RunAsync(() => UpdateAgencyInfoAsync(AgencyLiveness.Unknown, AgencyType.None, false));
    }

    private async Task UpdateAgencyInfoFromSpecAsync()
    {
        Configuration.Models.ISpecRoot? specRoot = _specService.AvailableSpec;
        // With no spec available, nothing changes and nothing is saved.
        if (specRoot == null)
        {
            return;
        }

        var packageInfo = specRoot.PackageInfo;
        AgencyLiveness liveness = packageInfo.AgencyLiveness;
        AgencyType type = packageInfo.AgencyType;
        // The biometric flag comes from the feature service, not from the spec's package info.
        bool allowsBiometricUnlock = _featureService.IsBiometricsEnabled();
        await UpdateAgencyInfoAsync(liveness, type, allowsBiometricUnlock);
    }

    private async Task UpdateAgencyInfoAsync(AgencyLiveness agencyLiveness, AgencyType agencyType, bool allowsBiometricUnlock, bool attemptSave = true)
    {
        bool valueChanged;
        lock (_lock)
        {
            // Comparing and assigning happen inside one lock, so the change test matches exactly
            // the values written. For example, with stored values (Unknown, None, false), a logout
            // update gives valueChanged false.
            valueChanged = _agencyLiveness != agencyLiveness ||
                           _agencyType != agencyType ||
                           allowsBiometricUnlock != _allowsBiometricUnlock;
            
            _agencyLiveness = agencyLiveness;
            _agencyType = agencyType;
            _allowsBiometricUnlock = allowsBiometricUnlock;
        }

        // Saving comes before the event, so handlers run after PutAsync completes, and the event
        // is raised outside the lock.
        if (attemptSave)
        {
            await SaveAgencyInfoAsync();
        }

        if (valueChanged)
        {
            AgencyInfoChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private async Task SaveAgencyInfoAsync()
    {
        // Takes a snapshot of the fields under the lock, then writes it to the repository outside
        // the lock.
        var savedAgencyInfo = new SavedAgencyInfo();
        lock (_lock)
        {
            savedAgencyInfo.AgencyLiveness = _agencyLiveness;
            savedAgencyInfo.AgencyType = _agencyType;
            savedAgencyInfo.AllowsBiometricLogin = _allowsBiometricUnlock;
        }
        await _agencyInfoRepository.PutAsync(savedAgencyInfo);
    }
}

/*
 * Keeps the agency spec for the user session: it loads a stored copy when the session loads,
 * downloads a fresh copy through IAgencySpecDownloader, and acts as that downloader's handler.
 * Each received spec is cached, persisted and announced through SpecUpdated. Readers wait on an
 * awaitable item that is set on success, failed on download or build errors, cancelled when the
 * session ends and reset on unload. If the stored copy is in an unsupported format, a flag makes
 * the next change to Connected comms status start a fresh download within the session.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Comms;
using Pelravel.Responder.Core.Configuration.Internal.Spec.Repository;
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using System.Net;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec;

public class SpecService : ISpecService, ISessionAware, ISpecDownloadHandler
{
    private readonly ILogger<SpecService> _logger;
    private readonly IAgencySpecRepository _specRepository;
    private readonly IPrintItemRepository _printItemRepository;
    private readonly IAgencySpecDownloader _agencySpecDownloader;
    private readonly IUserSessionService _sessionService;
    /// <summary>
    /// _lock guards only the two flags below, which are read and written through the locked
    /// properties.
    /// </summary>
    private readonly object _lock = new();
    private bool _requireReDownload = false;
    private bool _formatNotSupportedByServer = false;

    public event EventHandler? SpecUpdated;
    
    private readonly IAwaitableItem<SpecRoot> _awaitableSpec = new AwaitableItem<SpecRoot>();
    /// <summary>
    /// _specDto holds the last raw spec, so a NotAcceptable download can save it again marked as
    /// not up to date.
    /// </summary>
    private Models.Agency.SpecDto? _specDto;

    public SpecService(
        ILogger<SpecService> logger,
        IAgencySpecRepository specRepository,
        IAgencySpecDownloader agencySpecDownloader,
        IUserSessionService sessionService,
        ICommsStatusManager commsStatusManager,
        IPrintItemRepository printItemRepository)
    {
        _logger = logger;
        _specRepository = specRepository;
        _agencySpecDownloader = agencySpecDownloader;
        _sessionService = sessionService;
        _printItemRepository = printItemRepository;

        commsStatusManager.StatusChanged += OnCommsStatusChanged;
    }

    private bool RequireReDownload
    {
        get { lock (_lock) return _requireReDownload; }
        set { lock (_lock) _requireReDownload = value; }
    }

    private bool FormatNotSupportedByServer
    {
        get { lock (_lock) return _formatNotSupportedByServer; }
        set { lock (_lock) _formatNotSupportedByServer = value; }
    }

    #region ISpecService Methods

    /// <summary>
    /// AvailableSpec reads the item's value directly, while GetSpecAsync and
    /// WaitForAvailableSpecAsync wait until a value is set.
    /// </summary>
    public ISpecRoot AvailableSpec => _awaitableSpec.Value;
    public bool HasSpec() => _awaitableSpec.IsSet;
    public bool HasFormatNotSupportedByServer() => FormatNotSupportedByServer;
    public async Task WaitForAvailableSpecAsync(CancellationToken cancellationToken)
    {
        await _awaitableSpec.GetValueAsync(cancellationToken);
    }
    
    public async Task DownloadAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            // The flag is cleared first, so an earlier NotAcceptable result does not linger once a
            // new download starts.
            FormatNotSupportedByServer = false;
            await _agencySpecDownloader.DownloadAsync(this, cancellationToken);
        }
        catch (ApiException e) when(e.StatusCode == HttpStatusCode.NotAcceptable)
        {
            //this indicates we hit an agency with an older spec format
            FormatNotSupportedByServer = true;
            // A NotAcceptable status is handled here: the last cached spec is stored again with
            // isUpToDate false and waiters are failed, but the caller does not receive an
            // exception.
            await _specRepository.PutAsync(new SavedSpec(_specDto!, false));
            
            _awaitableSpec.TryFail(e);
        }
        catch (Exception e)
        {
            FormatNotSupportedByServer = false;
            // Any other failure fails the waiters and is then rethrown to the caller.
            _awaitableSpec.TryFail(e);
            throw;
        }
    }

    #endregion

    #region ISpecDownloadHandler Methods

    public async Task HandleDownloadedAgencySpecAsync(Models.Agency.SpecDto specDto)
    {
        var savedSpec = new SavedSpec(specDto, true);
        // The cache is updated before anything is stored, so a spec that SpecRoot cannot be built
        // from is neither persisted nor announced.
        UpdateSpecCache(specDto);
        await _specRepository.PutAsync(savedSpec);
        
        SpecUpdated?.Invoke(this, EventArgs.Empty);
    }

    public Task HandleDownloadedPrintTemplateAsync(Func<Stream, Task> writer, Models.Agency.PrintItem printItem)
    {
        return _printItemRepository.PutAsync(printItem.Type, printItem.Name, writer);
    }

    #endregion
    
    private void UpdateSpecCache(Models.Agency.SpecDto specDto)
    {
        try
        {
            // _specDto is assigned before SpecRoot is built, so it holds the new DTO even when
            // construction throws.
            _specDto = specDto;
            var specRoot = new SpecRoot(specDto);
            _awaitableSpec.Set(specRoot);
        }
        catch (Exception ex)
        {
            _awaitableSpec.TryFail(ex);
            throw;
        }
    }
    
    #region ISessionAware Methods

    public async Task LoadCoreAsync()
    {
        try
        {
            var savedSpec = await _specRepository.TryGetAsync();
            if (savedSpec == null)
            {
                _logger.LogInformation("No agency spec found in storage");
            }
            else
            {
                var specDto = savedSpec.GetSpec();

                _logger.LogInformation(
                    "Loaded spec {name} version {version} from storage",
                    specDto?.PackageInfo?.Name,
                    specDto?.PackageInfo?.Version);
                
                try
                {
                    // A FormatException from here reaches the outer catch and requests a
                    // re-download. Other failures are only logged, and the awaitable stays failed
                    // by UpdateSpecCache.
                    UpdateSpecCache(specDto!);
                }
                catch (Exception e) when (e is not FormatException)
                {
                    _logger.LogWarning(e, "Stored spec could not be loaded");
                }
            }

            // This is reached when nothing was stored or when the stored spec was handled without
            // a FormatException.
            RequireReDownload = false;
        }
        catch (FormatException e)
        {
            _logger.LogWarning(e, "Stored spec in unsupported format");
            RequireReDownload = true;
        }
    }

    private void OnCommsStatusChanged(object? sender, CommsStatusChange change)
    {
        if (change.NewStatus == CommsStatus.Connected && RequireReDownload)
        {
            _sessionService.FireAndForgetInSession(DownloadAsync, true);
            // The flag is cleared straight after scheduling, so one Connected transition starts at
            // most one download.
            RequireReDownload = false;
        }
    }

    public void SessionEnding()
    {
        // The item is cancelled here instead of reset; UnloadCore later resets it and clears the
        // cached DTO.
        _awaitableSpec.Cancel();
    }

    public void UnloadCore()
    {
        FormatNotSupportedByServer = false;
        _awaitableSpec.Reset();
        _specDto = null;
        _logger.LogDebug("Un-Loaded spec");
    }

    #endregion

    public async Task<ISpecRoot> GetSpecAsync(CancellationToken cancellationToken = default)
    {
        return await _awaitableSpec.GetValueAsync(cancellationToken);
    }
}

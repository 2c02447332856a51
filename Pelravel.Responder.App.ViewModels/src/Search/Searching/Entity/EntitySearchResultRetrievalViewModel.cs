/*
 * Loads the full record for an entity passed in through navigation, then navigates on to a view of
 * that record. OnNavigatedTo stores the entity data, the callback and the simple-query flag, then
 * starts GetResult without awaiting it. GetResult picks a retrieval call by entity kind, wraps the
 * response through the factory, and hands it to the navigation service with a new SearchInfo for
 * the wizard dialog region. Each run takes a fresh cancellation token and cancels the previous
 * one, so a retry supersedes any lookup still in flight, and Destroy cancels the last one.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

/// <summary>
///     View model supporting data retrieval when opening with <see cref="IEntitySearchResult" />
///     data passed in directly.
/// </summary>
public class EntitySearchResultRetrievalViewModel : BaseNavigationSearchContextAware, IEntitySearchResultRetrievalViewModel
{
    private readonly IEntityRetrievalService _entityRetrievalService;
    private readonly IEntitySearchResultFactory _entitySearchFactory;
    /// <summary>
    /// Guards _tokenSource so that cancelling the old source and installing a new one happen as one
    /// step.
    /// </summary>
    private readonly object _lock;

    private IEntityData _entityData;
    private CancellationTokenSource _tokenSource;
    private Action<IEntityData> _primaryAction;
    private bool _isSimpleEntityQuery;

    private bool _isSearching;

    private bool _hasError;
    private ActionCommandBase _retryCommand;

    public EntitySearchResultRetrievalViewModel(ILogger<EntitySearchResultRetrievalViewModel> logger, IUiContext uiContext, IEntityRetrievalService entityRetrievalService, IEntitySearchResultFactory entitySearchFactory)
        : base(logger, uiContext)
    {
        _entityRetrievalService = entityRetrievalService;
        _entitySearchFactory = entitySearchFactory;
        _lock = new object();
    }

    public bool IsSearching
    {
        get => _isSearching;
        private set => SetProperty(ref _isSearching, value, nameof(IsSearching));
    }

    public bool HasError
    {
        get => _hasError;
        set => SetProperty(ref _hasError, value, nameof(HasError));
    }

    /// <summary>
    /// Created once, on first access. Each execution restarts the lookup through FireGetResult,
    /// which cancels any lookup still running.
    /// </summary>
    public ICommand RetryCommand =>
        _retryCommand ?? (_retryCommand = CreateCommand(UserAction.Retry, FireGetResult));

    public override bool IsNavigationTransient(IRegion region) => true;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p) 
    {
        base.OnNavigatedTo(region, p);

        _entityData = p.Get<IEntityData>(NavigationParameter.EntityData);
        // Read after base.OnNavigatedTo. When a callback was supplied, this is the wrapper the
        // base class put in its place, which also closes the wizard after the callback runs.
        _primaryAction = p.Get<Action<IEntityData>>(NavigationParameter.EntityCallback);
        _isSimpleEntityQuery = p.Get<bool>(NavigationParameter.IsSimpleEntityQuery);

        FireGetResult();
    }

    /// <summary>
    /// Starts GetResult without awaiting it. Every exception inside GetResult is caught there, so
    /// none surfaces through the discarded task.
    /// </summary>
    private void FireGetResult()
    {
        GetResult();
    }

    /// <summary>
    ///     Gets full result, navigates to entity result when found.
    /// </summary>
    private async Task GetResult()
    {
        CancellationToken token = CreateToken();

        try
        {
            HasError = false;
            IsSearching = true;

            IEntitySearchResult response = await DoSearchAsync(token);
            
            // A newer run (a retry) or Destroy cancels this token. A stale response is then
            // dropped instead of being navigated to.
            if (!token.IsCancellationRequested)
            {
                ISearchResult result = _entitySearchFactory.CreateSearchResult(response);
                
                // A label is set only when a callback exists. This matches IsUseEntitySearch,
                // which SearchInfo derives from the same callback.
                string actionLabel = _primaryAction != null ? Resources.Search_UnlinkFromReport : null;
                SearchInfo searchInfo = SearchInfo.WithEntitySearch(
                    "WizardDialogRegion",
                    _entityData,
                    _primaryAction,
                    _isSimpleEntityQuery,
                    actionLabel: actionLabel);

                await UiContext.NavigationService.NavigateSearchResultAsync(searchInfo, result);

            }
        }
        catch (Exception e)
        {
            // This also catches the ResponderException that DoSearchAsync throws for an
            // unsupported entity kind, because that throw happens synchronously inside this try.
            _logger.LogError(e, "Exception retrieving entity search result");
            if (!token.IsCancellationRequested)
            {
                HasError = true;
            }
        }
        finally
        {
            // A cancelled run leaves IsSearching alone, so it cannot clear the flag that the run
            // replacing it has just set. For example, on a retry during a lookup, run 2 sets the
            // flag true; run 1 then finishes cancelled and skips this reset.
            if (!token.IsCancellationRequested)
            {
                IsSearching = false;
            }
        }
    }

    #region Token Management

    private CancellationToken CreateToken()
    {
        lock (_lock)
        {
            CancelCurrentTokenUnsafe();
            _tokenSource = new CancellationTokenSource();
            return _tokenSource.Token;
        }
    }

    private void CancelCurrentToken()
    {
        lock (_lock)
        {
            CancelCurrentTokenUnsafe();
        }
    }

    /// <summary>
    /// The caller must hold _lock. The disposed source stays in the field until CreateToken
    /// replaces it.
    /// </summary>
    private void CancelCurrentTokenUnsafe()
    {
        if (_tokenSource != null)
        {
            _tokenSource.Cancel();
            _tokenSource.Dispose();
        }
    }
    #endregion

    private Task<IEntitySearchResult> DoSearchAsync(CancellationToken cancellationToken)
    {
        // Chooses the retrieval call from the entity kind and passes the id through unchanged.
        switch (_entityData.MasterEntity)
        {
            case MasterEntity.Person:
                return _entityRetrievalService.GetPerson(_entityData.Id, cancellationToken);
            case MasterEntity.Vehicle:
                return _entityRetrievalService.GetVehicle(_entityData.Id, cancellationToken);
            case MasterEntity.Organization:
                return _entityRetrievalService.GetOrganization(_entityData.Id, cancellationToken);
            case MasterEntity.Property:
                return _entityRetrievalService.GetProperty(_entityData.Id, cancellationToken);
            default:
                throw new ResponderException($"Cannot perform search for entity type {_entityData.MasterEntity}");
        }
    }
    /// <inheritdoc />
    public override void Destroy()
    {
        CancelCurrentToken();
    }
}

/*
 * Runs a local lookup for one person or vehicle and then opens the matching search result. On
 * navigation it reads the entity data and an optional callback, then starts a retrieval without
 * awaiting it. The retrieval service is chosen by master entity type, and the returned entity is
 * turned into a search result by the factory. The view then navigates to that result in the wizard
 * dialog region. Each run takes a fresh cancellation token under a lock and cancels the previous
 * one. A superseded or destroyed run therefore never navigates and does not touch IsSearching or
 * HasError.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.Services.Factories;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

/// <summary>
/// This view performs the entity local database search, creating a search result from the returned entity and navigates to
/// the search result or shows an error
/// </summary>
public class EntitySearchResultRetrievalViewModel :
	BaseNavigationSearchContextAware,
	IEntitySearchResultRetrievalViewModel
{
	private readonly ILogger<EntitySearchResultRetrievalViewModel> _logger;
	private readonly IEntityRetrievalService _entityRetrievalService;
	private readonly IEntitySearchResultFactory _entitySearchFactory;
	/// <summary>
	/// Guards replacement of _tokenSource, so a new run (CreateToken) and Destroy
	/// (CancelCurrentToken) never swap or cancel the source at the same time.
	/// </summary>
	private readonly object _lock;

	/// <summary>
	/// Captured in OnNavigatedTo and reused by every retry; DoSearchAsync dereferences it with no
	/// null check.
	/// </summary>
	private IEntityData? _entityData;
	private CancellationTokenSource? _tokenSource;
	private Action<IEntityData>? _primaryAction;
	private bool _isSearching;
	private bool _hasError;
	private ActionCommand? _retryCommand;

	public EntitySearchResultRetrievalViewModel(ILogger<EntitySearchResultRetrievalViewModel> logger, IUiContext uiContext,
		IEntityRetrievalService entityRetrievalService, IEntitySearchResultFactory entitySearchFactory) :
		base(uiContext)
	{
		_logger = logger;
		_entityRetrievalService = entityRetrievalService;
		_entitySearchFactory = entitySearchFactory;
		_lock = new object();
	}

	public bool IsSearching
	{
		get => _isSearching;
		private set => SetProperty(ref _isSearching, value);
	}
	
	public bool HasError
	{
		get => _hasError;
		set => SetProperty(ref _hasError, value);
	}
	
	/// <summary>
	/// Created on first use; a retry repeats the whole run with the entity data and callback
	/// captured at the last navigation.
	/// </summary>
	public ICommand RetryCommand => _retryCommand ??= new ActionCommand(FireGetResult);

	/// <inheritdoc />
	public override bool IsNavigationTransient(IRegion region)
	{
		return true;
	}

	public override void OnNavigatedTo(IRegion region, NavigationParameters p)
	{
		base.OnNavigatedTo(region, p);

		// The "EntityData" parameter must be present for the search to work; the "EntityCallback"
		// parameter may be null and is passed on unchanged to the search context.
		_entityData = p.Get<IEntityData>("EntityData");
		_primaryAction = p.Get<Action<IEntityData>?>("EntityCallback");

		FireGetResult();
	}

	private void FireGetResult()
	{
#pragma warning disable CS4014
		// Deliberately not awaited; GetResult logs its own failures, so nothing from the search
		// itself escapes unobserved.
		GetResult();
#pragma warning restore CS4014
	}

	private async Task GetResult()
	{
		// Creating the token first cancels any run still in flight, so a retry pressed during a
		// slow search replaces it rather than racing it.
		var token = CreateToken();
		try
		{
			// Clearing HasError and setting IsSearching before the await lets the view switch from
			// an error state back to a busy state on retry.
			HasError = false;
			IsSearching = true;

			var result = await DoSearchAsync(token);
			// If a newer run or Destroy cancelled this token while the lookup was awaited, the
			// result is dropped and nothing navigates.
			if (token.IsCancellationRequested == false)
			{
				var searchResult = _entitySearchFactory.CreateSearchResult(result);

				var title = Resources.Search_UnlinkFromReport;
				var searchContext = SearchContext.WithEntitySearch("WizardDialogRegion", _entityData!, _primaryAction, title);
				await UiContext.NavigationService.NavigateSearchResultAsync(searchContext, searchResult);
			}
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, FormattableString.Invariant($"Exception retrieving entity search result"));
			// A cancelled run leaves HasError alone, so it cannot overwrite the state shown for
			// the run that replaced it.
			if (!token.IsCancellationRequested)
			{
				HasError = true;
			}
		}
		finally
		{
			// For the same reason IsSearching is only cleared by the run that is still current;
			// the newer run keeps the busy flag set.
			if (!token.IsCancellationRequested)
			{
				IsSearching = false;
			}
		}
	}

	private CancellationToken CreateToken()
	{
		lock (_lock)
		{
			CancelCurrentTokenUnsafe();
			// create a new cancellation token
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
	/// Caller must hold _lock. Does nothing before the first run; otherwise it cancels and disposes
	/// the current source, which CreateToken then overwrites.
	/// </summary>
	private void CancelCurrentTokenUnsafe()
	{
		if (_tokenSource != null)
		{
			// cancel the current
			_tokenSource.Cancel();
			_tokenSource.Dispose();
		}
	}

	private Task<IEntitySearchResult> DoSearchAsync(CancellationToken cancellationToken)
	{
		// Only Person and Vehicle are searchable; any other type throws ResponderException, which
		// GetResult catches, logs and shows as an error.
		return _entityData!.MasterEntity switch
		{
			MasterEntity.Person => _entityRetrievalService.GetPerson(_entityData.Id, cancellationToken),
			MasterEntity.Vehicle => _entityRetrievalService.GetVehicle(_entityData.Id!, cancellationToken),
			_ => throw new ResponderException($"Cannot perform search for entity type {_entityData.MasterEntity}")
		};
	}

	public override void Destroy()
	{
		// Cancels the in-flight run so a late result neither navigates nor updates properties
		// after teardown.
		CancelCurrentToken();
	}
}

/*
 * Builds the records workspace screen, where a to-do timeline and an all-items timeline share one
 * filter and one workspace cache owned here. The cache is first created in OnNavigatedTo and is
 * rebuilt whenever grouping flips, so both timelines always receive the same instance through
 * InitializeCache. A filter change does not rebuild the cache; it refreshes the cache's source so
 * each timeline re-evaluates the items it already has. Destroy tears down the cache, both
 * timelines and the filter subscription.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public class WorkspaceViewModel : BaseNavigationViewModel
{
    private readonly IFeatureService _featureService;
    private readonly IUserPreferencesService _userPreferencesService;

    private BaseTimelineViewModel _selectedView;
    private bool _isGrouped;

    private IWorkspaceCache _workspaceCache;

    public WorkspaceViewModel(IUiContext uiContext, IGlobalSyncViewModel globalSync, IFeatureService featureService, IUserPreferencesService userPreferencesService) : base(uiContext.LoggerFactory.CreateLogger<WorkspaceViewModel>(), uiContext)
    {
        _featureService = featureService;
        _userPreferencesService = userPreferencesService;

        GlobalSync = globalSync;
        Filter = new WorkspaceFilter();
        Filter.FilterChanged += OnFilterChanged;

        // Both timelines get the same Filter instance, so a change made through either one applies
        // to both and to the cache built from it.
        ToDoTimeline = _uiContext.ParameterizedViewModelFactory.CreateViewModel<ToDoTimelineViewModel, WorkspaceFilter>(Filter);
        AllItemsTimeline = _uiContext.ParameterizedViewModelFactory.CreateViewModel<AllItemsTimelineViewModel, WorkspaceFilter>(Filter);

        // When the grouping feature is off, the stored preference is ignored and _isGrouped keeps
        // its default of false, so the plain cache is chosen.
        if (CanGroup)
        {
            _isGrouped = _userPreferencesService.GetUserPreferences().IsWorkspaceGroupingToggled;
        }

        // Only the selection is set here; the timelines have no cache until OnNavigatedTo runs.
        SelectedView = ToDoTimeline;
    }

    public ToDoTimelineViewModel ToDoTimeline { get; }
    public AllItemsTimelineViewModel AllItemsTimeline { get; }
    public WorkspaceFilter Filter { get; }
    public IGlobalSyncViewModel GlobalSync { get; }

    public bool CanGroup => _featureService.IsCadEnabled();

    public bool IsGrouped
    {
        get => _isGrouped;
        set
        {
            // Only a real change rebuilds the cache and saves the preference; assigning the
            // current value does nothing.
            if (SetProperty(ref _isGrouped, value))
            {
                OnIsGroupedChanged();
            }
        }
    }

    public BaseTimelineViewModel SelectedView
    {
        get => _selectedView;
        set => SetProperty(ref _selectedView, value);
    }

    public IEnumerable<BaseTimelineViewModel> Views
    {
        get
        {
            yield return ToDoTimeline;
            yield return AllItemsTimeline;
        }
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Create grouped/non-grouped workspace cache
        InitializeWorkspaceCache();
    }

    private void OnIsGroupedChanged()
    {
        // Change grouped/non-grouped workspace cache
        InitializeWorkspaceCache();

        _userPreferencesService.UpdateWorkspaceGroupingToggledPreference(_isGrouped);
    }

    /// <summary>
    /// The old cache is destroyed before the new one is created and handed to the timelines, so
    /// only one cache is live at a time.
    /// </summary>
    private void InitializeWorkspaceCache()
    {
        // Initialize our globalWorkspaceCache that our sub view models can reference
        DestroyWorkspaceCache();

        _workspaceCache = CreateWorkspaceCache();

        // InitializeCache nested view models with our cached list of items
        ToDoTimeline.InitializeCache(_workspaceCache);
        AllItemsTimeline.InitializeCache(_workspaceCache);
    }

    private IWorkspaceCache CreateWorkspaceCache()
    {
        // Grouped and plain caches are built with the same navigation context and filter; only the
        // cache type differs.
        return IsGrouped
            ? _uiContext.ParameterizedViewModelFactory.CreateViewModel<WorkspaceCacheGrouped, INavigationContext, WorkspaceFilter>(NavigationContext, Filter)
            : _uiContext.ParameterizedViewModelFactory.CreateViewModel<WorkspaceCache, INavigationContext, WorkspaceFilter>(NavigationContext, Filter);
    }

    private void OnFilterChanged(object sender, EventArgs e)
    {
        // Refreshing signals every item in the shared source cache again, so the views that depend
        // on it re-apply the filter without the cache being rebuilt.
        _workspaceCache.SourceCache.Refresh();
    }

    private void DestroyWorkspaceCache()
    {
        _workspaceCache?.Destroy();
    }

    public override void Destroy()
    {
        // The cache is destroyed before the timelines that were given it, and the filter handler
        // is removed last.
        base.Destroy();

        DestroyWorkspaceCache();
        ToDoTimeline?.Destroy();
        AllItemsTimeline?.Destroy();
        Filter.FilterChanged -= OnFilterChanged;
    }
}

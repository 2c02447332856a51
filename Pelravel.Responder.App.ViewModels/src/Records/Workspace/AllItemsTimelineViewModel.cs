/*
 * Shows every readable workspace item that matches the search text, newest first. Cache changes
 * are filtered, moved to the UI scheduler, then sorted and bound into the collection the base
 * class exposes. The collection view over it is then grouped by date and set to regroup and resort
 * live.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public class AllItemsTimelineViewModel : BaseTimelineViewModel
{
    public AllItemsTimelineViewModel(ILogger<AllItemsTimelineViewModel> logger, IUiContext uiContext) : base(logger,
        uiContext)
    {
    }

    public override View ViewMode => View.All;

    protected override IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache,
        out ReadOnlyObservableCollection<IWorkspaceItem> bindingData)
    {
        // Filtering runs before ObserveOn, so only matching changes reach the UI thread; the
        // predicate is evaluated as items change and reads the current Filter.SearchText.
        return cache.Connect()
            .Filter(ShowItem)
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .SortAndBind(out bindingData, SortExpressionComparer<IWorkspaceItem>.Descending(t => t.CreatedDateTime))
            .Subscribe();
    }

    protected override void InitialiseCollectionView(ICollectionView collectionView)
    {
        base.InitialiseCollectionView(collectionView);
        // Live grouping and sorting let an item whose dates change move to its new place without
        // rebuilding the view.
        collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupedDateTime"));
        collectionView.SortDescriptions.Add(new SortDescription("CreatedDateTime", Infrastructure.ViewModels.Collections.SortDirection.Descending));
        collectionView.IsLiveGrouping = true;
        collectionView.IsLiveSorting = true;
    }
}

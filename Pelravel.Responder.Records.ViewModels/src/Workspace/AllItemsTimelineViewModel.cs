/*
 * Timeline of every readable workspace item that matches the search text, newest first by creation
 * time and grouped by GroupedDateTime. It supplies the DynamicData pipeline that the base class's
 * Initialize binds. It also adds a group description to the shared collection view.
 */
using System;
using System.Reactive.Linq;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using DynamicData;
using DynamicData.Binding;
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    public class AllItemsTimelineViewModel : BaseTimelineViewModel
    {
        public AllItemsTimelineViewModel(ILogger<AllItemsTimelineViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public override View ViewMode => View.All;

        protected override IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache, out ReadOnlyObservableCollection<IWorkspaceItem> bindingData)
        {
            // Filtered items move onto the UI scheduler before sorting, so bindingData only
            // changes there. The descending comparer puts an item created at 10:00 above one
            // created at 09:00.
            return
                cache.Connect()
                    .Filter(ShowItem)
                    .ObserveOn(UiContext.DispatchService.Scheduler)
                    .SortAndBind(out bindingData, SortExpressionComparer<IWorkspaceItem>.Descending(t => t.CreatedDateTime))
                    .Subscribe();
        }

        protected override void InitialiseCollectionView(ICollectionView collectionView)
        {
            base.InitialiseCollectionView(collectionView);

            // The property is named by string and resolved at runtime, so renaming GroupedDateTime
            // on the item types would not be caught by the compiler.
            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("GroupedDateTime"));
        }
    }
}

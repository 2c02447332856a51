/*
 * Timeline of readable items that match the search text and are marked as to-do, with the most
 * recently modified first. It narrows the base filter and supplies the sort that the base class's
 * Initialize binds.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using DynamicData;
using DynamicData.Binding;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    public class ToDoTimelineViewModel : BaseTimelineViewModel
    {
        public ToDoTimelineViewModel(ILogger<ToDoTimelineViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        protected override bool ShowItem(IWorkspaceItem item)
        {
            // The base check runs first, so an unreadable item is rejected before IsToDo is read.
            return base.ShowItem(item) && item.IsToDo;
        }

        protected override IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache,
            out ReadOnlyObservableCollection<IWorkspaceItem> bindingData)
        {
            // Sorting on LastModifiedDateTime instead of creation time puts items edited recently
            // at the top, for example an old item edited today above one created yesterday.
            return 
                cache.Connect()
                    .Filter(ShowItem)
                    .ObserveOn(UiContext.DispatchService.Scheduler)
                    .SortAndBind(out bindingData, SortExpressionComparer<IWorkspaceItem>.Descending(t => t.LastModifiedDateTime))
                    .Subscribe();
        }

        public override View ViewMode => View.Todo;
    }
}

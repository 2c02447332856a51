/*
 * Timeline for the To Do view: it narrows the base timeline filter to to-do items and keeps the
 * bound list sorted newest-modified first, with the current incident pinned at the top.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace
{
    public class ToDoTimelineViewModel : BaseTimelineViewModel
    {
        public ToDoTimelineViewModel(ILogger<ToDoTimelineViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
        {
        }

        public override View ViewMode => View.Todo;

        protected override IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache, out ReadOnlyObservableCollection<IWorkspaceItem> bindingData)
        {
            // The filter runs before ObserveOn, so only sorting and binding move to the UI
            // scheduler. The current incident sorts as DateTimeOffset.MaxValue, so in descending
            // order it always comes first.
            return cache.Connect().Filter(ShowItem).ObserveOn(_uiContext.DispatchService.Scheduler).SortAndBind(out bindingData, SortExpressionComparer<IWorkspaceItem>
                .Descending(t => t.ItemType == WorkspaceItemType.CurrentIncident ? DateTimeOffset.MaxValue : t.LastModifiedDateTime)).Subscribe();
        }

        protected override bool ShowItem(IWorkspaceItem item)
        {
            // An item must pass the base timeline rules and also be to-do.
            return base.ShowItem(item) && item.IsToDo;
        }
    }
}

/*
 * Opens LoadingViewModel in a dialog, passing the task under the "LoadingTask" key.
 * LoadingViewModel.OnNavigatedTo reads the task back by that key, so the two strings must match.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Loading
{
    public static class NavigationExtensions
    {
        public static void ShowLoadingDialog(this IUiContext uiContext, Func<CancellationToken, Task> task, string region)
        {
            var p = new NavigationParameters
            {
                ["LoadingTask"] = task
            };

            uiContext.NavigateInDialog<LoadingViewModel>(region, p);
        }
    }
}

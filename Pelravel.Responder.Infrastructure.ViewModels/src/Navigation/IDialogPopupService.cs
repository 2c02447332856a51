/*
 * Shows dialog types in named popup regions asynchronously, with or without navigation parameters.
 * DialogOpened and DialogClosed carry the dialog instance, and CloseAllAsync targets one region by
 * name.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface IDialogPopupService
{
    event EventHandler<IDialog>? DialogClosed;
    event EventHandler<IDialog>? DialogOpened;

    IDialogPopupRegionCollection RegionCollection { get; }

    Task ShowAsync<T>(string regionName) where T : IDialog;
    Task ShowAsync<T>(string regionName, NavigationParameters navigationParameters) where T : IDialog;

    Task CloseAllAsync(string regionName);
}

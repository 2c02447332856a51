/*
 * Navigation helpers shared by the record screens: showing the main view, showing it only for the
 * workspace region, resetting a region unless it already shows a given view type, and asking for
 * confirmation before evidence is deleted. The note navigation methods call the first three in
 * order: main view, region reset, then navigation.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.Services.Records.Model.Note;

namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

public static class SharedNavigationExtensions
{
    public static Task NavigateMainAsync(this INavigationService navigationService)
    {
        return navigationService.NavigateAsync<MainViewModel>("MainRegion");
    }
    /// <summary>
    /// The region name is compared ignoring case, so "workspaceregion" also triggers the main-view
    /// navigation. Any other name returns an already completed task.
    /// </summary>
    public static Task NavigateMainIfInWorkspaceAsync(this INavigationService navigationService, string regionName)
    {
        if (!string.Equals(regionName, "WorkspaceRegion",
                StringComparison.InvariantCultureIgnoreCase))
        {
            return Task.CompletedTask;
        }
        return navigationService.NavigateMainAsync();
    }
    
    /// <summary>
    /// The null-conditional tolerates a null region from the lookup. The reset happens only when
    /// the region currently shows a view that is not of type T; an empty region, or one already
    /// showing a T, is left unchanged.
    /// </summary>
    public static void ResetRegionRootIfNotOfType<T>(this INavigationService navigationService, string regionName)
    {
        var region = navigationService.RegionCollection[regionName];
        var current = region?.Current;
        if (current != null && !(current is T))
        {
            region.ResetToRoot();
        }
    }
    
    /// <summary>
    /// The title and message are built from the media item, and the message also uses refCount and
    /// the note's type. Cancel is listed first and Remove second. deleteAction runs only if Remove
    /// is chosen, and it receives the same mediaItem. The dialog uses the warning icon.
    /// </summary>
    public static void ShowDeleteEvidenceDialog(this IUiContext uiContext, BaseEvidenceItemViewModel mediaItem, int refCount, INote note, Action<BaseEvidenceItemViewModel> deleteAction)
    {
        string dialogTitle = mediaItem.ToDeleteTitle();
        var dialogMessage = mediaItem.ToDeleteContent(refCount, note.NoteType);
        var buttons = new List<MessageDialogButton>(2)
        {
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn),
            MessageDialogButton.DefaultButton(Resources.Notes_RemoveBtn, () => deleteAction.Invoke(mediaItem))
        };
        
        uiContext.DialogService.ShowMessage(dialogTitle, dialogMessage, buttons, MessageDialogIcon.Warning);
    }
}

/*
 * Extension methods that send the user to note screens: linked-record wizards, tag and file-import
 * dialogs, the note editor in the workspace, and media previews. Each one packs its inputs into a
 * NavigationParameters bag under fixed string keys such as "Note", "IsNew", "NoteLink" and
 * "ParentRegion". The target view models receive these bags, so the key spellings are the contract
 * between caller and target. Workspace navigation always goes through the main view first, using
 * the helpers in SharedNavigationExtensions.
 */
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Media;
using Pelravel.Responder.App.ViewModels.Records.Notes.Tags;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.App.Services.Records.Model.Note;

namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

public static class NotesNavigationExtensions
{
    /// <summary>
    /// Starts the link-to-record wizard and returns without waiting for the navigation task to
    /// finish.
    /// </summary>
    public static void ShowLinkToRecordDialog(this IUiContext uiContext, INote note, string parentRegion)
    {
        uiContext.NavigateLinkToRecordAsync(note, parentRegion);
    }

    /// <summary>
    /// Starts the linked-records wizard and returns without waiting for the navigation task to
    /// finish.
    /// </summary>
    public static void ShowRecordLinksDialog(this IUiContext uiContext, INote note, string parentRegion)
    {
        uiContext.NavigateLinkedRecordsAsync(note, parentRegion);
    }

    public static void ShowEditTagsDialog(this IDialogService dialogService, INote note)
    {
        var navParams = new NavigationParameters
        {
            ["Note"] = note
        };
        dialogService.Show<EditTagsDialogViewModel>(navParams);
    }
    
    /// <summary>
    /// The files array goes to the import dialog together with the note view model they are
    /// imported into.
    /// </summary>
    public static void ShowFileImportDialog(this IDialogService dialogService, NoteViewModel note, string[] files)
    {
        var navParams = new NavigationParameters
        {
            ["Note"] = note,
            ["Files"] = files
        };
        dialogService.Show<FileImportDialogViewModel>(navParams);
    }

    /// <summary>
    /// IsNew is false so the wizard edits an existing link. A link flagged IsConflicted is routed
    /// to FixConflictedLinkViewModel with the same parameters. Any other link opens
    /// EditLinkedRecordViewModel.
    /// </summary>
    public static Task NavigateEditLinkedRecordAsync(this IUiContext uiContext, NoteLinkViewModel noteLink, INote note)
    {
        var navParams = new NavigationParameters()
        {
            ["IsNew"] = false,
            ["NoteLink"] = noteLink,
            ["Note"] = note
        };
        return !noteLink.IsConflicted ? uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navParams) : uiContext.NavigateWizardItemAsync<FixConflictedLinkViewModel>(navParams);
    }
    
    /// <summary>
    /// Unlike the edit path, no "Note" entry is passed; the new link view model is the only input.
    /// </summary>
    public static Task NavigateCreateLinkedRecordAsync(this IUiContext uiContext, NewNoteLinkViewModel noteLink)
    {
        var navParams = new NavigationParameters()
        {
            ["IsNew"] = true,
            ["NoteLink"] = noteLink
        };
        return uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navParams);
    }

    /// <summary>
    /// Same target and parameters as creating a link, plus IsPreview set to true.
    /// </summary>
    public static Task NavigatePreviewLinkedRecordAsync(this IUiContext uiContext, NewNoteLinkViewModel noteLink)
    {
        var navParams = new NavigationParameters
        {
            ["IsNew"] = true,
            ["IsPreview"] = true,
            ["NoteLink"] = noteLink
        };
        return uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navParams);
    }

    public static Task NavigateLinkedRecordsAsync(this IUiContext uiContext, INote note, string parentRegion)
    {
        var navParams = new NavigationParameters
        {
            ["Note"] = note,
            ["ParentRegion"] = parentRegion
        };
        return uiContext.NavigateWizardItemAsync<ViewLinkedRecordsViewModel>(navParams);
    }

    public static Task NavigateLinkToRecordAsync(this IUiContext uiContext, INote note, string parentRegion)
    {
        var navParams = new NavigationParameters
        {
            ["Note"] = note,
            ["ParentRegion"] = parentRegion
        };
        return uiContext.NavigateWizardItemAsync<LinkToRecordViewModel>(navParams);
    }

    /// <summary>
    /// Shows MainViewModel in MainRegion first. WorkspaceRegion is reset to its root only when it
    /// currently shows something other than a NoteEditingViewModel, so an open note editor is
    /// reused. Then a new editor is opened with IsNew true and no note.
    /// </summary>
    public static async Task NavigateNoteNewAsync(this INavigationService navigationService)
    {
        await navigationService.NavigateMainAsync();
        var parameters = new NavigationParameters
        {
            ["IsNew"] = true
        };
        navigationService.ResetRegionRootIfNotOfType<NoteEditingViewModel>("WorkspaceRegion");
        await navigationService.NavigateAsync<NoteEditingViewModel>("WorkspaceRegion", parameters);
    }

    /// <summary>
    /// Follows the same steps as NavigateNoteNewAsync, but passes the existing note instead of the
    /// IsNew flag.
    /// </summary>
    public static async Task NavigateNoteAsync(this INavigationService navigationService, INote note)
    {
        await navigationService.NavigateMainAsync();
        var parameters = new NavigationParameters
        {
            ["Note"] = note
        };
        navigationService.ResetRegionRootIfNotOfType<NoteEditingViewModel>("WorkspaceRegion");
        await navigationService.NavigateAsync<NoteEditingViewModel>("WorkspaceRegion", parameters);
    }

    /// <summary>
    /// Opens the note editor inside WorkspaceItemDialogRegion; the main view is not switched and no
    /// region is reset.
    /// </summary>
    public static void ShowNoteDialog(this IUiContext uiContext, INote note)
    {
        var parameters = new NavigationParameters
        {
            ["Note"] = note
        };
        uiContext.NavigateInDialog<NoteEditingViewModel>("WorkspaceItemDialogRegion", parameters);
    }

    /// <summary>
    /// The main view is shown only when regionName is WorkspaceRegion; for any other region the
    /// preview opens in place. NoteItemId names the evidence item to preview within the note.
    /// </summary>
    public static async Task NavigateNotePreviewAsync(this INavigationService navigationService, NoteViewModel note,
        string evidenceItemId, string regionName)
    {
        await navigationService.NavigateMainIfInWorkspaceAsync(regionName);
        var navParams = new NavigationParameters
        {
            ["Note"] = note,
            ["NoteItemId"] = evidenceItemId,
        };
        await navigationService.NavigateAsync<PreviewViewModel>(regionName, navParams);
    }
}

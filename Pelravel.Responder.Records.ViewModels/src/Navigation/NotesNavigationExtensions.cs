/*
 * Extension methods that open note screens. Dialog helpers either start a wizard navigation or
 * show a view model through the dialog service. Wizard helpers pass the note or link under fixed
 * string keys to NavigateWizardItemAsync. Region helpers bring up the main view, then place a note
 * editor or the gallery in WorkspaceRegion. The IsNew and IsPreview flags let
 * EditLinkedRecordViewModel serve editing, creating and previewing links.
 */
using Pelravel.Responder.Records.ViewModels.Notes;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;
using Pelravel.Responder.Records.ViewModels.Notes.Media;
using Pelravel.Responder.Records.ViewModels.Notes.Tags;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Records.ViewModels.Navigation;

public static class NotesNavigationExtensions
{
    #region Dialogs

    /// <summary>
    /// Starts the link-to-record wizard step and returns without waiting for the returned task.
    /// </summary>
    public static void ShowLinkToRecordDialog(this IUiContext uiContext, INote note)
    {
        uiContext.NavigateLinkToRecordAsync(note);
    }

    /// <summary>
    /// Same pattern for the linked-records list: the navigation task is started and not awaited.
    /// </summary>
    public static void ShowRecordLinksDialog(this IUiContext uiContext, INote note)
    {
        uiContext.NavigateLinkedRecordsAsync(note);
    }

    public static void ShowEditTagsDialog(this IDialogService dialogService, INote note)
    {
        var navigationParameters = new NavigationParameters
        {
            ["Note"] = note
        };
        dialogService.Show<EditTagsDialogViewModel>(navigationParameters);
    }

    /// <summary>
    /// The note view model and the files array are passed on as given.
    /// </summary>
    public static void ShowFileImportDialog(this IDialogService dialogService, NoteViewModel note, string[] files)
    {
        var navigationParameters = new NavigationParameters
        {
            ["Note"] = note,
            ["Files"] = files
        };
        dialogService.Show<FileImportDialogViewModel>(navigationParameters);
    }

    #endregion


    #region Wizard Navigation Items

    /// <summary>
    /// Existing links open with IsNew false. A conflicted link gets the same parameters but goes to
    /// FixConflictedLinkViewModel instead of the editor.
    /// </summary>
    public static Task NavigateEditLinkedRecordAsync(this IUiContext uiContext, NoteLinkViewModel noteLink, INote note)
    {
        var navigationParameters = new NavigationParameters
        {
            ["IsNew"] = false,
            ["NoteLink"] = noteLink,
            ["Note"] = note
        };
        if (!noteLink.IsConflicted)
        {
            return uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navigationParameters);
        }

        return uiContext.NavigateWizardItemAsync<FixConflictedLinkViewModel>(navigationParameters);
    }

    /// <summary>
    /// A new link sets IsNew true and, unlike editing, carries no Note entry.
    /// </summary>
    public static Task NavigateCreateLinkedRecordAsync(this IUiContext uiContext, NewNoteLinkViewModel noteLink)
    {
        var navigationParameters = new NavigationParameters
        {
            ["IsNew"] = true,
            ["NoteLink"] = noteLink
        };
        return uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navigationParameters);
    }

    /// <summary>
    /// Same as creating a link, plus IsPreview true, and opens the same editor view model.
    /// </summary>
    public static Task NavigatePreviewLinkedRecordAsync(this IUiContext uiContext, NewNoteLinkViewModel noteLink)
    {
        var navigationParameters = new NavigationParameters
        {
            ["IsNew"] = true,
            ["IsPreview"] = true,
            ["NoteLink"] = noteLink
        };
        return uiContext.NavigateWizardItemAsync<EditLinkedRecordViewModel>(navigationParameters);
    }

    public static Task NavigateLinkedRecordsAsync(this IUiContext uiContext, INote note)
    {
        var navigationParameters = new NavigationParameters
        {
            ["Note"] = note
        };
        return uiContext.NavigateWizardItemAsync<ViewLinkedRecordsViewModel>(navigationParameters);
    }

    public static Task NavigateLinkToRecordAsync(this IUiContext uiContext, INote note)
    {
        var navigationParameters = new NavigationParameters
        {
            ["Note"] = note
        };
        return uiContext.NavigateWizardItemAsync<LinkToRecordViewModel>(navigationParameters);
    }

    #endregion


    #region Region Navigation Items

    /// <summary>
    /// Shows the main view, then resets WorkspaceRegion to its root unless a note editor is already
    /// current. Only after that does it open the editor in new-note mode.
    /// </summary>
    public static async Task NavigateNoteNewAsync(this INavigationService navigationService)
    {
        await navigationService.NavigateMainAsync();
        var navigationParameters = new NavigationParameters()
        {
            ["IsNew"] = true
        };
        navigationService.ResetRegionRootIfNotOfType<NoteEditingViewModel>("WorkspaceRegion");
        await navigationService.NavigateAsync<NoteEditingViewModel>("WorkspaceRegion", navigationParameters);
    }

    /// <summary>
    /// Same sequence as NavigateNoteNewAsync, but passes an existing note instead of the IsNew
    /// flag.
    /// </summary>
    public static async Task NavigateNoteAsync(this INavigationService navigationService, INote note)
    {
        await navigationService.NavigateMainAsync();
        var navigationParameters = new NavigationParameters()
        {
            ["Note"] = note
        };
        navigationService.ResetRegionRootIfNotOfType<NoteEditingViewModel>("WorkspaceRegion");
        await navigationService.NavigateAsync<NoteEditingViewModel>("WorkspaceRegion", navigationParameters);
    }

    /// <summary>
    /// Unlike the note editor helpers, this does not reset WorkspaceRegion before navigating. The
    /// gallery receives both the note and the selected media item.
    /// </summary>
    public static async Task NavigateNoteGalleryAsync(this INavigationService navigationService, NoteViewModel note, IMediaNoteItem galleryItem)
    {
        await navigationService.NavigateMainAsync();
        var navigationParameters = new NavigationParameters()
        {
            ["Note"] = note,
            ["NoteItem"] = galleryItem
        };
        await navigationService.NavigateAsync<GalleryViewModel>("WorkspaceRegion", navigationParameters);
    }

    #endregion
}

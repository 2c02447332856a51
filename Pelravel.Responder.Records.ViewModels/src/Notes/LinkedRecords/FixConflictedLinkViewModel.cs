/*
 * Resolves one conflicted link on a note inside a wizard dialog. Navigation supplies the note and
 * the link view model. The user then either links the conflicting record or removes the link, and
 * both actions share one exit step. That step goes back while the note still reports conflicted
 * links, so the next one can be resolved, and closes the wizard once none remain.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Platform.Models.Args;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public class FixConflictedLinkViewModel : BaseLinkedRecordViewModel
{
    private readonly IUiContext _uiContext;
    private NoteLinkViewModel _noteLink;
    private ActionCommand _closeCommand;
    private ActionCommand _removeLinkCommand;
    private ActionCommand _linkToRecordCommand;
    private INote _note;

    public FixConflictedLinkViewModel(IUiContext uiContext)
    {
        Title = Resources.Notes_FixLinkTitle;
        _uiContext = uiContext;
    }

    public NoteLinkViewModel NoteLink
    {
        get => _noteLink;
        private set => SetProperty(ref _noteLink, value);
    }

    public override ActionCommand CloseCommand => _closeCommand ?? (_closeCommand = new ActionCommand(CloseDialog));

    public ActionCommand RemoveLinkCommand => _removeLinkCommand ?? (_removeLinkCommand = new ActionCommand(RemoveLink));

    public ActionCommand LinkToRecordCommand => _linkToRecordCommand ?? (_linkToRecordCommand = new ActionCommand(LinkToRecord));

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // Both parameters must arrive here before any command runs, since CloseOrBack reads _note
        // without a null check.
        NoteLink = p.Get<NoteLinkViewModel>("NoteLink");
        _note = p.Get<INote>("Note");
    }

    private void LinkToRecord()
    {
        NoteLink?.LinkConflictingRecord();
        CloseOrBack();
    }

    private void RemoveLink()
    {
        NoteLink?.UnlinkNote();
        CloseOrBack();
    }

    private void CloseOrBack()
    {
        // This is checked after the link action, so it sees the updated state. For example, with
        // two conflicts, fixing the first goes back and fixing the second closes the wizard.
        if (_note.Links.HasConflictedLinks)
        {
            GoBack();
            return;
        }

        CloseDialog();
    }

    private void CloseDialog()
    {
        _uiContext.DialogService.CloseWizard();
    }

    public override void Destroy()
    {
        base.Destroy();
        // NoteLink is destroyed together with this view model, so it is not reused after Destroy.
        NoteLink?.Destroy();
    }
}

/*
 * Lets the user settle a conflicted link on a note, either by linking the conflicting record or by
 * removing the link. OnNavigatedTo supplies the link and the note, and each command is created
 * once and logged with the note as scope. After either choice the screen goes back while the note
 * still has conflicted links, and closes the wizard once none remain. Destroy also destroys the
 * link view model this screen was given.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class FixConflictedLinkViewModel : BaseLinkedRecordViewModel
    {
        private NoteLinkViewModel? _noteLink;
        private ActionCommandBase? _closeCommand;
        private ActionCommandBase? _removeLinkCommand;
        private ActionCommandBase? _linkToRecordCommand;
        private INote? _note;

        public FixConflictedLinkViewModel(
            ILogger<FixConflictedLinkViewModel> logger,
            IUiContext uiContext
        ) : base(
            logger,
            uiContext
        )
        {
            Title = Resources.Notes_FixLinkTitle;
        }

        public NoteLinkViewModel? NoteLink
        {
            get => _noteLink;
            private set => SetProperty(ref _noteLink, value);
        }

        /// <summary>
        /// Closing is logged under the submit action. The note scope depends on _note having been
        /// set in OnNavigatedTo.
        /// </summary>
        public override ICommand CloseCommand => _closeCommand ??=
            CreateCommand(UserAction.LinkedRecordSubmit, CloseDialog)
                .WithAdditionalScopes(s => s.Note(_note!));

        public ICommand RemoveLinkCommand => _removeLinkCommand ??=
            CreateCommand(UserAction.LinkedRecordRemoveResolved, RemoveLink)
                .WithAdditionalScopes(s => s.Note(_note!));

        public ICommand LinkToRecordCommand => _linkToRecordCommand ??=
            CreateCommand(UserAction.LinkedRecordLinkResolved, LinkToRecord)
                .WithAdditionalScopes(s => s.Note(_note!));

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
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
            // Checked after the link has changed. With two conflicts, resolving the first goes
            // back, and resolving the last closes the wizard.
            if (_note!.Links.HasConflictedLinks)
            {
                this.GoBack();
            }
            else
            {
                CloseDialog();
            }
        }

        private void CloseDialog()
        {
            _uiContext.DialogService.CloseWizard();
        }

        public override void Destroy()
        {
            base.Destroy();
            // The link came in through navigation, but this screen destroys it along with itself.
            NoteLink?.Destroy();
        }
        
    }
}

/*
 * Backs the info panel for one media item attached to a note. It shows the item's sync status and
 * its capture or import details, keeps an editable description in step with the item, and offers a
 * way back to the note while the note is not being deleted. Initialize stores the note and hands
 * the item to the base Initialize. Activate builds the sync-status field, subscribes to item and
 * note events, and does a first refresh. Deactivate removes those subscriptions and destroys the
 * field.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items
{
    public class NoteEvidenceItemInfoViewModel : BaseEvidenceItemInfoViewModel,
                                                 IParameterizedViewModel<INote, IEvidenceItem>
    {
        /// <summary>
        /// Created anew on each Activate and destroyed on Deactivate. GenerateFields yields it as
        /// the first field, so it must exist before RefreshMeta runs.
        /// </summary>
        private EvidenceItemSyncStatusField _syncStatusField;
        private string _description;


        public NoteEvidenceItemInfoViewModel(ILogger<NoteEvidenceItemInfoViewModel> logger,
                                             IUiContext uiContext) :
            base(logger, uiContext)
        {
        }

        public INote Note { get; private set; }

        /// <summary>
        /// The text comes from the note's ChooseNote, which picks between a view-note and a
        /// view-collection label. Note must already be set through Initialize.
        /// </summary>
        public override string NavigateToParentLabel =>
            Note.ChooseNote(Properties.Resources.Notes_ViewNote,
                            Properties.Resources.Notes_ViewCollection);

        public string Description
        {
            get => _description;
            set
            {
                // The text is written back to the evidence item only when SetProperty reports a
                // change, so assigning the current value again does not call SetDescription.
                if (SetProperty(ref _description, value))
                {
                    OnDescriptionEdited();
                }
            }
        }


        public void Initialize(INote note,
                               IEvidenceItem evidenceItem)
        {
            // The note is stored first because Activate, the label and the command all read Note.
            Note = note;

            Initialize(evidenceItem);
        }

        protected override void Activate()
        {
            base.Activate();

            // Built before the refresh calls below, because RefreshMeta enumerates GenerateFields,
            // which yields this field.
            _syncStatusField = new EvidenceItemSyncStatusField(_uiContext,
                                                               EvidenceItem);

            EvidenceItem.MetaDataChanged += EvidenceItemOnMetaDataChanged;
            EvidenceItem.DescriptionChanged += EvidenceItemOnDescriptionChanged;

            Note.DeleteStatusChanged += NoteOnDeleteStatusChanged;

            // Pulls metadata, description and command state once, so the panel is filled without
            // waiting for the first change event.
            RefreshMeta();
            RefreshDescription();
            UpdateCommand();
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            EvidenceItem.MetaDataChanged -= EvidenceItemOnMetaDataChanged;
            EvidenceItem.DescriptionChanged -= EvidenceItemOnDescriptionChanged;

            Note.DeleteStatusChanged -= NoteOnDeleteStatusChanged;

            // The field is only built in Activate; the null check covers a Deactivate without one.
            _syncStatusField?.Destroy();
        }

        private void EvidenceItemOnMetaDataChanged(object sender, System.EventArgs e)
        {
            // Item and note events go through the dispatch service, so the refresh runs there
            // rather than on whichever thread raised the event.
            _uiContext.DispatchService.InvokeAsync(RefreshMeta);
        }

        private void EvidenceItemOnDescriptionChanged(object sender, System.EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(RefreshDescription);
        }

        private void NoteOnDeleteStatusChanged(object sender, System.EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateCommand);
        }

        private void UpdateCommand()
        {
            // Any delete status other than None removes the navigation command, taking away the
            // way back to that note. Once the status is None again, ??= creates a new command,
            // while repeated calls keep the existing one.
            if (Note.DeleteStatus != Services.Records.Model.DeleteStatus.Valid)
            {
                NavigateToParentCommand = null;
                return;
            }

            NavigateToParentCommand ??= new AsyncActionCommand(NavigateNoteAsync);
        }

        private async Task NavigateNoteAsync()
        {
            await _uiContext.NavigationService.NavigateNoteAsync(Note);
        }

        private void OnDescriptionEdited()
        {
            EvidenceItem.SetDescription(_description);
        }

        private void RefreshMeta()
        {
            Fields = new DisplayFieldCollection(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Information,
                                                GenerateFields());
        }

        private void RefreshDescription()
        {
            // Writes the backing field through SetProperty instead of the Description setter. A
            // description coming from the item updates the binding without being pushed back
            // through SetDescription.
            SetProperty(ref _description,
                        EvidenceItem.Description);
        }

        private IEnumerable<DisplayFieldViewModel> GenerateFields()
        {
            yield return _syncStatusField;

            // ImportTime and StartTime are nullable; a missing time gives the field a null value
            // instead of a formatted string.
            yield return new DisplayFieldViewModel(Properties.Resources.Notes_ImportedAt,
                                                   EvidenceItem.ImportTime?.ToString(Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatFull));

            // The label depends on IsImported: an imported item shows its start time under the
            // imported label, a captured one under the captured label.
            yield return new DisplayFieldViewModel(EvidenceItem.IsImported ? Properties.Resources.Notes_StartTime_Imported
                                                       : Properties.Resources.Notes_StartTime_Captured,
                                                   EvidenceItem.StartTime?.ToString(Infrastructure.ViewModels.Properties.Resources.Infrastructure_DateTimeFormatFull));

            yield return new DisplayFieldViewModel(Properties.Resources.Notes_FileType,
                                                   EvidenceItem.ContentType);

            yield return new DisplayFieldViewModel(Properties.Resources.Notes_OriginalFileName,
                                                   EvidenceItem.OriginalFileName);
        }
    }
}

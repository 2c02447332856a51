/*
 * Searches incident records so the user can pick one to link to a note, or create a new one.
 * Records whose case numbers the note already links, ignoring removed links, are filtered out of
 * the search. Choosing a record branches on the configured incident kind. A generic record is
 * loaded as a temporary form, wrapped in a NewNoteLinkViewModel and shown as a preview. A display
 * incident opens its own preview, whose callback adds the pending link and closes the wizard.
 * Creating a new record wraps it the same way and opens the create-linked screen.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.ViewModels.Records.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class LinkToRecordViewModel : BaseRecordSearchViewModel
    {
        private readonly IFormsService _formsService;

        private INote? _note;
        private IEnumerable<string>? _filteredCaseNumbers;

        public LinkToRecordViewModel(
            ILogger<LinkToRecordViewModel> logger,
            IUiContext uiContext,
            IIncidentRecordSearch recordSearch,
            IIncidentRecordsService incidentRecordsService,
            IFormsService formsService
        ) : base(
            logger,
            uiContext,
            recordSearch,
            incidentRecordsService
        )
        {
            _formsService = formsService;
        }

        /// <inheritdoc />
        public override string Title => string.Format(Resources.Records_LinkTo,
            IncidentRecordsService.IncidentRecordFormLabel
        );

        /// <summary>
        /// Built once and cached, so links added to the note after the first read are not
        /// reflected. The set drops duplicate case numbers, and an empty link list filters nothing.
        /// It needs _note to be set first.
        /// </summary>
        protected override IEnumerable<string> FilteredCaseNumbers =>
            _filteredCaseNumbers ??= _note!.Links.Values
                .Where(link => !link.LinkState.IsRemoved())
                .Select(x => x.CaseNumber)
                .ToHashSet();

        /// <inheritdoc />
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // Stored before the base call so that anything the base does during navigation can
            // already reach the note, which FilteredCaseNumbers dereferences.
            _note = p.Get<INote>("Note");

            base.OnNavigatedTo(region, p);
        }

        /// <inheritdoc />
        protected override async void ChooseRecord(IncidentRecordViewModel? record)
        {
            // The scope opens before the null check, so an empty selection is still logged under
            // the select action but does nothing.
            using (Logger.BeginUserActionScope(UserAction.LinkedRecordSelect,
                       s => s.Note(_note!)
                   ))
            {
                if (record == null) return;
                
                // Any kind other than the two handled here throws, and the message names the kind.
                switch (IncidentRecordsService.FormIncidentInfo.IncidentKind)
                {
                    case IncidentKind.FullTimelineForm:
                        await NavigateSimple(record);
                        break;
                    case IncidentKind.LightweightEvidencePlaceholder:
                        await UiContext.NavigatePreviewDisplayCallForServiceViewModel(
                            record.IncidentRecord.DocumentId,
                            _ =>
                            {
                                // Runs only when the preview confirms. The record is added to the
                                // note as a pending link and the whole wizard closes.
                                _note!.Links.AddPendingLink(record.IncidentRecord);
                                CloseDialog();
                            },
                            IncidentRecordsService.IncidentRecordFormCcRmsName
                        );
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(
                            $"Unable to link incident record of kind {IncidentRecordsService.FormIncidentInfo.IncidentKind}"
                        );
                }
            }
        }

        private async Task NavigateSimple(IncidentRecordViewModel record)
        {
            // Fetches a temporary copy of the chosen record's form by form name and document id. A
            // null result means no form was produced and leads to an error toast.
            var form = await _formsService.GetTemporaryFormAsync(
                IncidentRecordsService.IncidentRecordFormCcRmsName,
                record.IncidentRecord.DocumentId
            );


            if (form != null)
            {
                var incidentRecord = IncidentRecordsService.GetEditableIncidentRecordFromForm(form);
                var newNoteLink = UiContext.ParameterizedViewModelFactory
                    .CreateViewModel<NewNoteLinkViewModel, INote, IEditableIncidentRecord>(_note!, incidentRecord);
                                

                // If the factory returns null, nothing happens and the user stays on the search
                // screen.
                if (newNoteLink != null)
                {
                    await UiContext.NavigatePreviewLinkedRecordAsync(newNoteLink);
                }
            }
            else
            {
                UiContext.ToastNotificationService.ShowError(Resources.Records_FailedFormDeserialize);
            }
        }

        /// <inheritdoc />
        protected override void AddNew()
        {
            using (Logger.BeginUserActionScope(UserAction.LinkedRecordNew,
                       s => s.Note(_note!)
                   ))
            {
                var newRecord = IncidentRecordsService.CreateNewIncidentRecord();

                // A null new record logs a warning that ends the user action, and no navigation
                // happens.
                if (newRecord != null)
                {
                    var newNoteLink = UiContext.ParameterizedViewModelFactory
                        .CreateViewModel<NewNoteLinkViewModel, INote, IEditableIncidentRecord>(_note!, newRecord);

                    if (newNoteLink != null)
                    {
                        UiContext.NavigateCreateLinkedRecordAsync(newNoteLink);
                    }
                }
                else
                {
                    Logger.LogEndUserActionWarning("Failed to create a new incident record");
                }
            }
        }

        private void CloseDialog()
        {
            // Closes the whole wizard, not just this step.
            UiContext.DialogService.CloseWizard();
        }
    }
}

/*
 * Drives the search step that links a note to an incident record, either an existing one found by
 * search or a newly created one. Records already linked to the note are left out of the results by
 * case number, unless their link is marked removed. Choosing a record branches on the record type
 * the service supports. Incidents and pre-incident plans go through a temporary form into a
 * NewNoteLinkViewModel preview. Intelligence reports and calls for service open a preview whose
 * callback adds a pending link and closes the wizard. Creating a new record also hands a
 * NewNoteLinkViewModel to a create view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Model.RecentItems;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public class LinkToRecordViewModel : BaseRecordSearchViewModel
{
    private readonly IFormsService _formsService;
    private INote _note;
    private IEnumerable<string> _filteredCaseNumbers;

    public LinkToRecordViewModel(
        ILogger<LinkToRecordViewModel> logger,
        IUiContext uiContext,
        IIncidentRecordSearch recordSearch,
        IIncidentRecordsService incidentRecordsService,
        IFormsService formsService)
        : base(logger, uiContext, recordSearch, incidentRecordsService)
    {
        _formsService = formsService;
    }

    public override string Title
    {
        get
        {
            // Only CallForService gets its own title; every other supported type uses the
            // incident-record wording.
            return IncidentRecordsService.SupportedIncidentRecordType != IncidentRecordType.CallForService
                ? Resources.Records_LinkToIncidentRecord
                : Resources.Records_LinkToCallForService;
        }
    }

    public override string Watermark => Resources.Records_SearchForRecord;

    public override string RecentHeader => Infrastructure.ViewModels.Properties.Resources.Infrastructure_Suggested;

    /// <inheritdoc />
    protected override IEnumerable<string> FilteredCaseNumbers =>
        _filteredCaseNumbers ??=
            _note.Links.Values
                .Where(link => !link.LinkState.IsRemoved())
                .Select(x => x.CaseNumber)
                .ToHashSet();

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // _note is set before the base call because FilteredCaseNumbers dereferences it and caches
        // its set on first read. It must therefore be in place before anything in base navigation
        // can query the filter.
        _note = p.Get<INote>("Note");
        base.OnNavigatedTo(region, p);
    }

    protected override async void ChooseRecord(IncidentRecordViewModel record)
    {
        using (Logger.BeginUserActionScope(UserAction.SharingNoteLinkSelectRecord))
        {
            // A null selection does nothing beyond opening and disposing the user-action scope.
            if (record != null)
            {
                switch (IncidentRecordsService.SupportedIncidentRecordType)
                {
                    case IncidentRecordType.Incident:
                    case IncidentRecordType.PreIncidentPlan:
                        await NavigateSimple(record);
                        break;
                    case IncidentRecordType.IntelligenceReport:
                    case IncidentRecordType.CallForService:
                        // The callback given to the preview queues the chosen record as a pending
                        // link directly on the note and closes the whole wizard, bypassing
                        // NewNoteLinkViewModel.
                        await UiContext.NavigatePreviewDisplayCallForServiceViewModel(record.IncidentRecord.DocumentId, _ => { _note.Links.AddPendingLink(record.IncidentRecord); CloseDialog(); }, IncidentRecordsService.IncidentRecordFormCategory);
                        break;
                    default:
                        // Any other supported record type cannot be linked from this view and
                        // raises an exception.
                        throw new ArgumentOutOfRangeException($"Unable to link incident record of type {IncidentRecordsService.SupportedIncidentRecordType}");
                }
            }
        }
    }

    private async Task NavigateSimple(IncidentRecordViewModel record)
    {
        // The temporary form for the record's document is turned into an editable record, which
        // the new-link view model previews. A null form shows an error toast instead.
        var form = await _formsService.GetTemporaryFormAsync(IncidentRecordsService.IncidentRecordFormCategory, record.IncidentRecord.DocumentId);
        if (form != null)
        {
            var editableIncidentRecord = IncidentRecordsService.GetEditableIncidentRecordFromForm(form);
            var newNoteLink = UiContext.ParameterizedViewModelFactory.CreateViewModel<NewNoteLinkViewModel, INote, IEditableIncidentRecord>(_note, editableIncidentRecord);
            // If the factory returns null, nothing is shown and no error is reported.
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

    protected override void AddNew()
    {
        using (Logger.BeginUserActionScope(UserAction.SharingNoteCreateNewLinkedRecord))
        {
            var record = IncidentRecordsService.CreateNewIncidentRecord();
            // A null new record is logged as a warning inside the same user-action scope, and no
            // navigation happens.
            if (record != null)
            {
                var newNoteLink = UiContext.ParameterizedViewModelFactory.CreateViewModel<NewNoteLinkViewModel, INote, IEditableIncidentRecord>(_note, record);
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
        UiContext.DialogService.CloseWizard();
    }
}

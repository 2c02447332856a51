/*
 * Shows a form's state timestamps, sync status and identifiers as three titled groups, and can
 * copy them to the clipboard as text. OnShown takes the form from the navigation parameters,
 * subscribes to its sync manager's send and receive status events, and builds the groups. Each of
 * those events rebuilds every group on the dispatcher. Destroy removes the subscriptions, so it
 * relies on OnShown having run first.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Sync;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public class FormInfoDialogViewModel : BaseDialogViewModel, IDestructible
{
    /// <summary>
    /// Set in OnShown. The generators and Destroy dereference it with !, so they assume it is
    /// present.
    /// </summary>
    private IForm? _form;
    private IEnumerable<DisplayFieldCollection> _fields = null!;
    private ICommand? _copyCommand;

    public FormInfoDialogViewModel(ILogger<FormInfoDialogViewModel> logger, IUiContext uiContext) : base(logger,
        uiContext)
    {
        Title = Resources.Records_FormInfoTitle;
    }

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public ICommand CopyCommand =>
        _copyCommand ??= CreateCommand(UserAction.CopyFormInfo, Copy);

    public IEnumerable<DisplayFieldCollection> Fields
    {
        get => _fields;
        private set { SetProperty(ref _fields, value); }
    }

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        _form = p.Get<IForm>("form");
        // Both events go to the same handler, so a send or receive status change rebuilds every
        // group, not just the sync group.
        _form.SyncManager.SendStatusChanged += UpdateFormInformation;
        _form.SyncManager.ReceiveStatusChanged += UpdateFormInformation;

        CreateFields();
    }

    [SuppressMessage("ReSharper", "MultipleSpaces", Justification = "Alignment is a formatting convention")]
    private void CreateFields()
    {
        // Builds a fresh array of groups on every call rather than updating the existing one.
        Fields = [
            new(Resources.Records_FormInfo_DocumentStateHeader, GenerateStateInfo()),
            new(Resources.Records_FormInfo_DocumentSyncStatusHeader, GenerateSyncStatus()),
            new(Resources.Records_FormInfo_DocumentIdsHeader, GenerateIds(), false)
        ];
    }

    [SuppressMessage("ReSharper", "MultipleSpaces", Justification = "Alignment is a formatting convention")]
    private IEnumerable<DisplayFieldViewModel> GenerateStateInfo()
    {
        // FormState is converted with ?.ToString(), so a missing state gives a null value instead
        // of an exception.
        yield return new(
            Resources.Records_FormInfo_State, _form!.MetaData.FormState?.ToString(), false);

        // Every timestamp goes through FormatTimestamp, which accepts a nullable value.
        yield return new(
            Resources.Records_FormInfo_Created,
            FormatTimestamp(_form!.MetaData.CreationDateTimeOffset), false);

        yield return new(
            Resources.Records_FormInfo_Issued,
            FormatTimestamp(_form!.MetaData.IssuedDateTimeOffset), false);

        yield return new(
            Resources.Records_FormInfo_Completed,
            FormatTimestamp(_form!.MetaData.CompletedDateTimeOffset), false);

        yield return new(
            Resources.Records_FormInfo_ReceivedCCRecords,
            FormatTimestamp(_form!.MetaData.SentToCCRecordsTimestamp), false);

        yield return new(
            Resources.Records_FormInfo_Acknowledged,
            FormatTimestamp(_form!.MetaData.AcknowledgedTimestamp), false);
    }

    [SuppressMessage("ReSharper", "MultipleSpaces", Justification = "Alignment is a formatting convention")]
    private IEnumerable<DisplayFieldViewModel> GenerateSyncStatus()
    {
        yield return new(
            Resources.Records_FormInfo_LastModified,
            FormatTimestamp(_form!.MetaData.LastModifiedTimestamp), false);

        yield return new(
            Resources.Records_FormInfo_SyncStatus,
            _form!.SyncStatusSummary.SyncStatus.ToSyncStatusText(), false);
    }

    [SuppressMessage("ReSharper", "MultipleSpaces", Justification = "Alignment is a formatting convention")]
    private IEnumerable<DisplayFieldViewModel> GenerateIds()
    {
        yield return new(
            Resources.Records_FormInfo_FormID, _form!.Id, false);

        yield return new(
            Resources.Records_FormInfo_FormClientID, _form.ClientId, false);

        // The whole evidence ID collection is passed through TextUtil.ConcatenateWithNewlines so
        // that it shows as a single field.
        yield return new(
            Resources.Records_FormInfo_EvidenceIDs,
            TextUtil.ConcatenateWithNewlines(_form.AttachmentEvidenceIds), false);
    }

    private string FormatTimestamp(DateTimeOffset? timestamp)
        => DateParsing.ToTimestampDisplayWithSecondsValue(timestamp);

    private void UpdateFormInformation(object? sender, EventArgs e)
    {
        // Runs the rebuild on the dispatcher instead of on the thread that raised the event. The
        // returned task is discarded, so the handler returns without waiting.
        _ = _uiContext.DispatchService.InvokeAsync(CreateFields);
    }

    private void Copy()
    {
        // Writes each group title on its own line, followed by one line per field made of the
        // label, a space, then the value.
        StringBuilder sb = new();

        foreach (DisplayFieldCollection group in _fields)
        {
            sb.AppendLine(group.Title);

            group.Fields.ForEach(x => sb.AppendLine($"{x.Label} {x.Value}"));
        }

        // Copies from the groups last built, so the text matches what the dialog currently shows.
        _uiContext.ClipboardManager.SetText(sb.ToString(), true);
    }

    public void Destroy()
    {
        // Detaches both handlers added in OnShown, so the sync manager's events no longer
        // reference this dialog.
        _form!.SyncManager.SendStatusChanged -= UpdateFormInformation;
        _form.SyncManager.ReceiveStatusChanged -= UpdateFormInformation;
    }
}

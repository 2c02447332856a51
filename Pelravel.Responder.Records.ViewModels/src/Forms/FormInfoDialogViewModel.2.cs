/*
 * Shows a dialog listing a form's state timestamps, sync status and identifiers as three titled
 * groups of label/value rows, and can copy them to the clipboard as text. OnShown takes the form
 * from the navigation parameters, subscribes to its send and receive status events and builds the
 * groups. Either event rebuilds every group on the UI dispatcher. Destroy removes both
 * subscriptions and, like Copy, expects OnShown to have run first, because both dereference the
 * form or the fields without a null check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Records.ViewModels.Sync;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    public class FormInfoDialogViewModel : BaseDialogViewModel, IDestructible
    {
        /// <summary>
        /// Supplies the dispatcher used to rebuild the groups and the clipboard that Copy writes
        /// to.
        /// </summary>
        private readonly IUiContext _uiContext;

        /// <summary>
        /// Set once in OnShown; the generators and Destroy all dereference it with the
        /// null-forgiving operator.
        /// </summary>
        private IForm? _form;
        private IEnumerable<DisplayFieldCollection>? _fields;
        private ICommand? _copyCommand;

        public FormInfoDialogViewModel(ILogger<FormInfoDialogViewModel> logger, IUiContext uiContext)
            : base(logger)
        {
            _uiContext = uiContext;
            Title = Resources.Records_FormInfoTitle;
        }

        /// <summary>
        /// Created on first read and reused after that.
        /// </summary>
        public ICommand CopyCommand => _copyCommand ??= new ActionCommand(Copy);

        public IEnumerable<DisplayFieldCollection>? Fields
        {
            get => _fields;
            // SetProperty raises a change notification, so a rebuild reaches the view by replacing
            // the whole list rather than by editing its items.
            private set => SetProperty(ref _fields, value);
        }

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            // The "form" parameter must hold a non-null IForm, or the event subscription on the
            // next line throws.
            _form = p.Get<IForm>("form");
            _form!.SendStatusChanged += UpdateFormInformation;
            _form.ReceiveStatusChanged += UpdateFormInformation;
            CreateFields();
        }

        private void CreateFields()
        {
            // Copy writes the groups in the same order: state first, then sync status, then ids.
            Fields = new List<DisplayFieldCollection>
            {
                new(Resources.Records_FormInfo_DocumentStateHeader, GenerateStateInfo(), true),
                new(Resources.Records_FormInfo_DocumentSyncStatusHeader, GenerateSyncStatus(), true),
                new(Resources.Records_FormInfo_DocumentIdsHeader, GenerateIds(), false)
            };
        }

        /// <summary>
        /// As an iterator, this reads the form's metadata when the sequence is enumerated, not when
        /// CreateFields calls it.
        /// </summary>
        private IEnumerable<DisplayFieldViewModel> GenerateStateInfo()
        {
            // FormState is nullable, so a missing state gives a null value instead of text.
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_State, _form!.MetaData.FormState?.ToString());
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Created, FormatTimestamp(_form!.MetaData.CreationDateTimeOffset));
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Issued, FormatTimestamp(_form!.MetaData.IssuedDateTimeOffset));
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Completed, FormatTimestamp(_form!.MetaData.CompletedDateTimeOffset));
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_ReceivedCCRecords, FormatTimestamp(_form!.MetaData.SentToCCRecordsTimestamp));
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Acknowledged, FormatTimestamp(_form!.MetaData.AcknowledgedTimestamp));
        }

        private IEnumerable<DisplayFieldViewModel> GenerateSyncStatus()
        {
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_LastModified, FormatTimestamp(_form!.MetaData.LastModifiedTimestamp));
            // SyncStatusSummary is dereferenced without a check and must be present on the form.
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_SyncStatus, _form!.SyncStatusSummary.SyncStatus.ToSyncStatusText());
        }

        private IEnumerable<DisplayFieldViewModel> GenerateIds()
        {
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_FormID, _form!.Id);
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_FormClientID, _form!.ClientId);
            // Several evidence ids are shown as one value, one id per line.
            yield return new DisplayFieldViewModel(Resources.Records_FormInfo_EvidenceIDs, _form!.AttachmentEvidenceIds.ConcatenateWithNewlines());
        }

        /// <summary>
        /// Every timestamp row goes through this one formatter, so all of them share the same
        /// seconds-level format.
        /// </summary>
        private string? FormatTimestamp(DateTimeOffset? timestamp)
            => timestamp.ToTimestampDisplayWithSecondsValue();

        /// <summary>
        /// The rebuild is queued on the UI dispatcher and not awaited, so the handler returns
        /// before the fields change.
        /// </summary>
        private void UpdateFormInformation(object? sender, EventArgs e)
            => _uiContext.DispatchService.InvokeAsync(CreateFields);

        private void Copy()
        {
            var sb = new StringBuilder();
            // Each group adds its title line followed by one line per field; a group titled T with
            // two fields gives three lines: T, "L1 V1", "L2 V2".
            foreach (var fieldCollection in _fields!)
            {
                sb.AppendLine(fieldCollection.Title);

                fieldCollection.Fields.ForEach(
                    x => sb.AppendLine($"{x.Label} {x.Value}"));
            }

            _uiContext.ClipboardManager.SetText(sb.ToString());
        }

        public void Destroy()
        {
            // These must match the two subscriptions made in OnShown; if one is left, the form
            // keeps a reference to this dialog and keeps triggering rebuilds after the dialog
            // closes.
            _form!.SendStatusChanged -= UpdateFormInformation;
            _form!.ReceiveStatusChanged -= UpdateFormInformation;
        }
    }
}

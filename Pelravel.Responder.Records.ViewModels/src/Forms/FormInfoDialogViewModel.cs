/*
 * Builds the form info dialog's three groups of label/value rows (state and timestamps, sync
 * status, identifiers) from the form passed in when the dialog is shown, and can copy them to the
 * clipboard as plain text. OnShown must run first: it stores the form, subscribes to the form's
 * send and receive status events and builds the rows. Each of those events rebuilds every group
 * through the UI dispatch service, replacing the Fields list as a whole. Destroy detaches the same
 * two handlers that OnShown attached.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Fields;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Dispatch;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Records.ViewModels.Sync;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using static Pelravel.Responder.Infrastructure.Util.Parsing.DateParsing;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
  public class FormInfoDialogViewModel : BaseDialogViewModel, IDestructible
  {
    #region Private Fields

    private readonly IUiContext _uiContext;
    /// <summary>
    /// Null until OnShown runs; Copy, the row generators and Destroy all assume it has been set.
    /// </summary>
    private IForm _form;
    private IEnumerable<DisplayFieldCollection> _fields;
    private ICommand _copyCommand;

    #endregion Private Fields

    #region Public Constructors

    public FormInfoDialogViewModel(ILogger<FormInfoDialogViewModel> logger, IUiContext uiContext) : base(logger)
    {
      _uiContext = uiContext;
      Title      = Resources.Records_FormInfoTitle;
    }

    #endregion Public Constructors

    #region Public Properties
    /// <summary>
    /// Created on first read and reused by every later read.
    /// </summary>
    public ICommand CopyCommand => _copyCommand ??= new ActionCommand(Copy);
    public IEnumerable<DisplayFieldCollection> Fields
    {
      get => _fields;
      private set => SetProperty(ref _fields, value);
    }

    #endregion Public Properties

    #region Public Methods

    public override void OnShown(NavigationParameters p)
    {
      base.OnShown(p);

      // There is no null check here, so the subscriptions below expect a form under the "form"
      // key.
      _form = p.Get<IForm>("form");

      // Both events share one handler, so a change to either status rebuilds all three groups, not
      // just the sync rows.
      _form.SendStatusChanged    += UpdateFormInformation;
      _form.ReceiveStatusChanged += UpdateFormInformation;

      CreateFields();
    }

    #endregion Public Methods

    #region Private Methods

    private void CreateFields()
    {
      var fields = new List<DisplayFieldCollection>();

      fields.Add(new DisplayFieldCollection(Resources.Records_FormInfo_DocumentStateHeader, GenerateStateInfo(), true));
      fields.Add(new DisplayFieldCollection(Resources.Records_FormInfo_DocumentSyncStatusHeader, GenerateSyncStatus(), true));
      fields.Add(new DisplayFieldCollection(Resources.Records_FormInfo_DocumentIdsHeader, GenerateIds(), false));

      // A new list is assigned instead of changing the old one, so the property raises a change
      // notification and Copy always reads the latest set.
      Fields = fields;
    }

    /// <summary>
    /// As an iterator, this reads _form only when the sequence is enumerated, not when CreateFields
    /// calls it.
    /// </summary>
    private IEnumerable<DisplayFieldViewModel> GenerateStateInfo()
    {
      // With no form state, the null-conditional gives a null value for the row instead of
      // throwing.
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_State, _form.MetaData.FormState?.ToString());
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Created, FormatTimestamp(_form.MetaData.CreationDateTimeOffset));
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Issued, FormatTimestamp(_form.MetaData.IssuedDateTimeOffset));
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Completed, FormatTimestamp(_form.MetaData.CompletedDateTimeOffset));
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_ReceivedCCRecords, FormatTimestamp(_form.MetaData.SentToCCRecordsTimestamp));
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_Acknowledged, FormatTimestamp(_form.MetaData.AcknowledgedTimestamp));
    }

    private IEnumerable<DisplayFieldViewModel> GenerateSyncStatus()
    {
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_LastModified, FormatTimestamp(_form.MetaData.LastModifiedTimestamp));
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_SyncStatus, _form.SyncStatusSummary.SyncStatus.ToSyncStatusText());
    }

    private IEnumerable<DisplayFieldViewModel> GenerateIds()
    {
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_FormID, _form.Id);
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_FormClientID, _form.ClientId);
      // All evidence ids go into one row's value, joined by ConcatenateWithNewlines.
      yield return new DisplayFieldViewModel(Resources.Records_FormInfo_EvidenceIDs, _form.AttachmentEvidenceIds.ConcatenateWithNewlines());
    }

    private string FormatTimestamp(DateTimeOffset? timestamp) => timestamp.ToTimestampDisplayWithSecondsValue();

    /// <summary>
    /// The rebuild is handed to the dispatch service instead of running on the thread that raised
    /// the event. The returned task is not awaited, so the handler returns before the rebuild runs.
    /// </summary>
    private void UpdateFormInformation(object sender, EventArgs e) => _uiContext.DispatchService.InvokeAsync(CreateFields);

    private void Copy()
    {
      var sb = new StringBuilder();
      // Output per group is its title line followed by one "Label Value" line per row. For
      // example, the sync group gives the header, then the last-modified label and timestamp, then
      // the sync status label and text.
      foreach (var field in _fields)
      {
        sb.AppendLine(field.Title);
        field.Fields.ForEach(x => sb.AppendLine($"{x.Label} {x.Value}"));
      }

      _uiContext.ClipboardManager.SetText(sb.ToString(), true);
    }

    #endregion Private Methods

    /// <summary>
    /// Expects OnShown to have run, since it dereferences _form to remove the handlers.
    /// </summary>
    public void Destroy()
    {
      _form.SendStatusChanged    -= UpdateFormInformation;
      _form.ReceiveStatusChanged -= UpdateFormInformation;
    }
  }
}

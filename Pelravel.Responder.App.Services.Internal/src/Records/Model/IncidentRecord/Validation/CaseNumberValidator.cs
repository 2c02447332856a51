/*
 * Checks that the case number typed into a form field is not already in use, first against records
 * held on the device and then by asking the server. Initialize must run before Activate and
 * Deactivate, because both dereference the field with the null-forgiving operator. While active,
 * every change to the field's value starts a search. Prepare runs the local check, and the execute
 * step sends a HEAD request, where success means the number exists. Each change of IsValid is
 * announced as AttachedValidationChanged from inside a form edit.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Net;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord.Validation
{
  /// <summary>
  /// Validates the case numbers of records.
  /// </summary>
  public class CaseNumberValidator : IncidentRecordSearch, ICaseNumberValidator, IParameterized<IFormInternal, IInternalPrimitiveField<string>>
  {
    private readonly ICultureService _cultureService;

    private IFormInternal? _form;
    private IInternalPrimitiveField<string>? _caseNumberField;

    /// <inheritdoc />
    public event InternalUpdateEvent<IFormUpdateContext>? AttachedValidationChanged;

    /// <summary>
    /// Starts true, so no duplicate issue shows until a check finds a matching record.
    /// </summary>
    private bool _isValid = true;

    public CaseNumberValidator(
      ILogger<CaseNumberValidator> logger,
      IIncidentRecordsService formRepository,
      IFactory<IRecordsClient> clientFactory,
      ICodeTableService codeTableService,
      IUserSessionService sessionService,
      ICultureService cultureService) : base(logger, formRepository, clientFactory, codeTableService, sessionService)
    {
      _cultureService = cultureService;
    }

    public bool IsValid
    {
      get => _isValid;
      private set
      {
        // Only real changes notify the form, so repeated checks with the same outcome fire no
        // event.
        if (value == _isValid) return;

        _isValid = value;
        OnIsValidChanged();
      }
    }

    public Issue? CreateIssue()
    {
      var text = new LocaleAwareResource(_cultureService, () => Resources.DataModel_RecordAlreadyExists);

      return Issue.ClientRule(text);
    }

    public bool IsOnline => false;

    public void Initialize(IFormInternal form, IInternalPrimitiveField<string> caseNumberField)
    {
      _form = form;

      _caseNumberField = caseNumberField;
      // If the field offers no ValidationAttachable, nothing is attached, but searches still run
      // once Activate is called.
      _caseNumberField.ValidationAttachable?.AttachValidation(this);
    }

    public void Activate()
    {
      // The cache is set up before the handler is subscribed, and Deactivate undoes these steps in
      // reverse order.
      InitialiseCache();

      _caseNumberField!.InternalValueChanged += TextFieldOnValueChanged;
    }

    public void Deactivate()
    {
      _caseNumberField!.InternalValueChanged -= TextFieldOnValueChanged;

      DisposeCache();
    }

    protected override bool Prepare(string searchText)
    {
      var result = base.Prepare(searchText);

      // Recomputed on every search, so a stale false is cleared when no local record matches; the
      // result is false if either the base step or this check fails.
      IsValid = !FilteredDeviceRecords(searchText).Any();

      return result && IsValid;
    }

    protected override async Task InternalExecuteUnsafeAsync(string searchText, CancellationToken token)
    {
      try
      {
        // The lookup uses the case number together with the form's CcRmsName, and returning
        // without an exception means the server already holds that case number.
        await Client.HeadIncidentRecordByCaseNumberV3Async(searchText, _form!.FormInfo.CcRmsName, token);

        // A NotFound ApiException skips this and leaves IsValid as Prepare set it; any other
        // exception is not caught here.
        IsValid = false;
      }
      catch (ApiException e) when (e.StatusCode == HttpStatusCode.NotFound)
      {
      }
    }

    private void OnIsValidChanged()
    {
      // The event is fired through a form edit context rather than directly on subscribers.
      _form!.Edit(context => context.FireEvent(AttachedValidationChanged));
    }

    private void TextFieldOnValueChanged(IFormUpdateContext context)
    {
      // The field's current value is used as the search text, not anything taken from the update
      // context.
      Search(_caseNumberField!.Value);
    }

    protected override bool FilterRecordLocally(IIncidentRecord record, string searchText)
    {
      // Only editable records not in the Cancelled state count, compared with the field's current
      // value, not searchText, and ignoring case, so "ab-12" matches "AB-12".
      return record is IEditableIncidentRecord editable
             && editable.Form.Workflow.WorkflowState.State != ClientFormState.Cancelled
             && editable.CaseNumber.Equals(_caseNumberField!.Value, StringComparison.InvariantCultureIgnoreCase);
    }
  }
}

/*
 * Wraps one form as an editable incident record, reading the summary fields through the base
 * bindings and keeping them current. At construction it finds the bound fields once and subscribes
 * to each field's changes, to the form's workflow state and to its permissions. Any field or
 * permission change re-reads every value and raises ValueChanged, while a workflow state change
 * raises FormStateChanged. Activate and Deactivate start and stop the form and, while the record
 * is a draft, a case-number validator.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;

using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord.Validation;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Visitors;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Factory;

public class FormIncidentRecord : BaseIncidentRecord, IEditableIncidentRecord
{
    private readonly IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<String>> _caseNumberValidatorFactory;
    private readonly IFormInternal _form;
    private ICaseNumberValidator? _caseNumberValidator;
    private Dictionary<String, IPrimitiveField>? _fields;

    public event EventListener<IEditableIncidentRecord>? FormStateChanged;

    public FormIncidentRecord(IFormInternal form,
        IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<String>> caseNumberValidatorFactory
    )
    {
        _caseNumberValidatorFactory = caseNumberValidatorFactory;

        _form = form;
        // Fields are located and values read first, so the record is filled before handlers are
        // attached to the workflow and metadata.
        GenerateFields();
        _form.Workflow.WorkflowStateChanged += OnFormStateChanged;
        _form.MetaData.PermissionsChanged += OnPermissionsChanged;
        // Captured once here and never reassigned, so a record created offline keeps its lower
        // sorting priority in CaseIncidentRecords.
        IsCreatedLocally = !IsOnServer;
        DocumentId = _form.Id;
    }

    private void OnPermissionsChanged(object? sender, EventArgs e)
    {
        OnFieldValueChanged(this, e);
    }

    public override Boolean HasReadPermissions => _form.MetaData.HasReadPermissions;

    public IForm Form => _form;
    public String FormClientId => _form.ClientId;
    public Boolean IsOnServer => _form.SyncManager.IsOnServer;
    public Boolean IsCreatedLocally { get;}
    public Boolean IsCaseNumberFinalized => FormState != ClientFormState.Draft;

    public void Activate(ActivationReason reason)
    {
        // The validator is only created while the form is a draft. It is bound to the case-number
        // field, which is null when the form has no field with that binding.
        if (!IsCaseNumberFinalized)
        {
            _caseNumberValidator = _caseNumberValidatorFactory.Create(_form,
                this.TryGetField<IInternalPrimitiveField<String>>(CaseNumberBinding));
            _caseNumberValidator.Activate();
        }
        _form.Activate(reason);
    }

    public void Deactivate()
    {
        _caseNumberValidator?.Deactivate();
        // Cleared so a later Activate on a draft builds a fresh validator.
        _caseNumberValidator = null;
        _form?.Deactivate();
    }

    private ClientFormState FormState => _form.Workflow.WorkflowState.State;

    private void GenerateFields()
    {
        var visitor = new FindFieldByBindingVisitor(FieldBindings());
        _form.Accept(new NodeVisitor(visitor.Visit));

        // Copied into a new map keyed by binding, with each value being the field found for that
        // binding.
        _fields = new Dictionary<String, IPrimitiveField>(visitor.FoundNodes);

        if (_fields != null)
            foreach (var field in _fields.Values)
                HookListeners(field);
        GetFieldValues();
    }

    private void GetFieldValues()
    {
        CaseNumber = TryGetWorkflowString(WorkflowBindingItem.CaseNumber, CaseNumberBinding);
        IncidentNumber = TryGetWorkflowString(WorkflowBindingItem.IncidentNumber, IncidentNumberBinding);
        Nature = TryGetString(NatureBinding);
        PrimaryOfficer = TryGetString(PrimaryOfficerBinding);
        RespondingOfficers = TryGetStringCollection(RespondingOfficersBinding);
        CreationTime = _form.InternalFormMetaData.CreationDateTimeOffset;
        Location = TryGetLocation(AddressBinding);
        CfsDateTime = TryGetDateTimeOffset(CfsDateTimeBinding);
        AssignedDateTime = TryGetDateTimeOffset(AssignedDateTimeBinding);
    }

    private String? TryGetLocation(String locationFieldName)
    {
        return TryGetString(locationFieldName);
    }

    protected override void OnFieldValueChanged(Object sender, EventArgs e)
    {
        // Every field is re-read rather than just the changed one, so all properties are
        // consistent before ValueChanged fires.
        GetFieldValues();
        base.OnFieldValueChanged(sender, e);
    }

    private void OnFormStateChanged(object source, EventArgs args)
    {
        FormStateChanged?.Invoke(this);
    }


    private void HookListeners(IPrimitiveField field)
    {
        field.ValueChanged += OnFieldValueChanged;
    }

    private DateTimeOffset? TryGetDateTimeOffset(String fieldName)
    {
        // A missing field, empty text, or text that DateTimeOffset cannot parse all yield null.
        if (DateTimeOffset.TryParse(TryGetString(fieldName), out var dateTime))
            return dateTime;


        return null;
    }


    private String? TryGetWorkflowString(WorkflowBindingItem workflowBinding, String caseNumberBinding)
    {
        // The workflow field wins when it has a non-empty display value; otherwise the value falls
        // back to the form field at the given binding.
        var value = TryGetWorkflowField<IPrimitiveField>(workflowBinding)?.ToDisplayValue();
        if (!String.IsNullOrEmpty(value))
            return value;

        return TryGetString(caseNumberBinding);
    }

    private String? TryGetString(String fieldName)
    {
        return TryGetField<IPrimitiveField>(fieldName)?.ToDisplayValue();
    }

    private IReadOnlyCollection<String> TryGetStringCollection(String fieldName)
    {
        var field = TryGetField<IMultiselectChoiceField>(fieldName);
        // A missing field or null selection gives an empty list, never null; null choices are
        // dropped, and each remaining choice contributes its description.
        if (field?.Value == null)
            return new List<String>();
        return field.Value
            .Where(x => x is not null)
            .Select(x => x.Description)
            .ToList();
    }

    private TField? TryGetWorkflowField<TField>(WorkflowBindingItem workflowBinding) where TField : class, IPrimitiveField
    {
        return _form.GetWorkflowField(workflowBinding) as TField;
    }

    private TField? TryGetField<TField>(String fieldName) where TField : IPrimitiveField
    {
        // Returns default, which is null for the interface types used here, when the binding was
        // not found or its field is not of the requested type.
        if (_fields?.TryGetValue(fieldName, out var value) == true
            && value is TField typedField)
            return typedField;

        return default;
    }

    public void ConflictResolved()
    {
        _form.ConflictResolved();
    }

    public void Dispose()
    {
        // Detaches the workflow, permission and field handlers added in the constructor.
        _form.Workflow.WorkflowStateChanged -= OnFormStateChanged;
        _form.MetaData.PermissionsChanged -= OnPermissionsChanged;
        if (_fields != null)
            foreach (var field in _fields.Values)
                field.ValueChanged -= OnFieldValueChanged;
    }

    private Boolean Equals(FormIncidentRecord? other)
    {
        if (other == null)
            return false;
        return FormClientId == other.FormClientId;
    }

    /// <summary>
    /// Two form records are equal when their form client ids match; compared with any other object,
    /// equality falls back to the base case-number rule. The hash stays the base case-number hash.
    /// </summary>
    public override bool Equals(object? other)
    {
        if (other is not FormIncidentRecord formIncidentRecord)
        {
            return base.Equals(other);
        }

        return Equals(formIncidentRecord);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

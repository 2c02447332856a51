/*
 * Adapts a form into an incident record. It finds fields by their bindings and copies their
 * display values into the record's properties. Any watched field change or permission change
 * re-reads every value and then runs the base change handling; workflow state changes are
 * re-raised as FormStateChanged. Activation creates and starts a case number validator only while
 * the case number is not finalized, then activates the form, and Deactivate undoes both. Dispose
 * removes the handlers attached at construction, and two such records are equal when their form
 * client ids match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Visitors;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord.Validation;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord
{
    public class FormIncidentRecord : BaseIncidentRecord, IEditableIncidentRecord
    {
        private readonly IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>> _caseNumberValidatorFactory;
        private readonly IFormInternal                               _form;
        private          ICaseNumberValidator                        _caseNumberValidator;

        /// <summary>
        /// Filled once by GenerateFields; every later field read goes through this map only.
        /// </summary>
        private Dictionary<string, IPrimitiveField> _fields;

        public FormIncidentRecord(IFormInternal form, IParameterizedFactory<ICaseNumberValidator, IFormInternal, IInternalPrimitiveField<string>> caseNumberValidatorFactory)
        {
            _caseNumberValidatorFactory = caseNumberValidatorFactory;
            _form                = form;
            GenerateFields();

            _form.Workflow.WorkflowStateChanged += OnFormStateChanged;
            _form.MetaData.PermissionsChanged   += OnPermissionsChanged;

            // Taken once at construction: a form not yet on the server counts as locally created
            // for the record's lifetime, which also sets its sort priority in a case.
            IsCreatedLocally    = !IsOnServer;
            DocumentId          = _form.Id;
        }

        private void OnPermissionsChanged(object sender, EventArgs e)
        {
            // A permission change is handled like a field change, so values are re-read and the
            // base handler runs.
            OnFieldValueChanged(this, e);
        }

        public override bool HasReadPermissions => _form.MetaData.HasReadPermissions;

        public IForm Form => _form;

        public string FormClientId => _form.ClientId;

        public bool IsOnServer => _form.IsOnServer;

        public bool IsCreatedLocally { get; }

        /// <summary>
        /// Any state other than CaseNumberNotFinalized counts as finalized.
        /// </summary>
        public bool IsCaseNumberFinalized => FormState != ClientFormState.CaseNumberNotFinalized;

        public event EventListener<IEditableIncidentRecord> FormStateChanged;

        public void Activate(ActivationReason reason)
        {
            if (!IsCaseNumberFinalized)
            {
                // A new validator is made on each activation while unfinalized; if the case number
                // field is missing or of another type, null is passed to the factory.
                _caseNumberValidator = _caseNumberValidatorFactory.Create(_form, this.TryGetField<IInternalPrimitiveField<string>>(CaseNumberBinding));
                _caseNumberValidator.Activate();
            }

            _form.Activate(reason);
        }

        public void Deactivate()
        {
            _caseNumberValidator?.Deactivate();
            _caseNumberValidator = null;

            _form?.Deactivate();
        }

        private ClientFormState FormState => _form.Workflow.WorkflowState.State;

        private void GenerateFields()
        {
            // The visitor walks the form and collects the nodes whose binding is among
            // FieldBindings().
            var visitor = new FindFieldByBindingVisitor(FieldBindings());
            _form.Accept(visitor.Visit);

            _fields = new Dictionary<string, IPrimitiveField>(visitor.FoundNodes);
            if (_fields != null)
            {
                foreach (IPrimitiveField field in _fields.Values)
                {
                    HookListeners(field);
                }
            }

            // Values are read once here so the properties are filled before any change event
            // arrives.
            GetFieldValues();
        }

        private void GetFieldValues()
        {
            CaseNumber          = TryGetString(CaseNumberBinding);
            IncidentNumber      = TryGetString(IncidentNumberBinding);
            Nature              = TryGetString(NatureBinding);
            PartitionType       = TryGetString(PartitionBinding);
            PrimaryOfficer      = TryGetString(PrimaryOfficerBinding);
            RespondingOfficers  = TryGetStringCollection(RespondingOfficersBinding);
            // Comes from metadata rather than a field, so it is refreshed only when a field or
            // permission change triggers a re-read.
            CreationTime        = _form.InternalFormMetaData.CreationDateTimeOffset;
            OccurredBeforeDate  = TryGetDateTimeOffset(OccurredBeforeDateBinding);
            OccurredAfterDate   = TryGetDateTimeOffset(OccurredAfterDateBinding);
            Location            = TryGetLocation(AddressBinding);
            CfsDateTime         = TryGetDateTimeOffset(CfsDateTimeBinding);
            AssignedDateTime    = TryGetDateTimeOffset(AssignedDateTimeBinding);
        }

        private string TryGetLocation(string locationFieldName)
        {
            return TryGetString(locationFieldName);
        }

        protected override void OnFieldValueChanged(object sender, EventArgs e)
        {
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

        private DateTimeOffset? TryGetDateTimeOffset(string fieldName)
        {
            // A missing field or text that does not parse as a date gives null rather than a
            // default date.
            if (DateTimeOffset.TryParse(TryGetString(fieldName), out DateTimeOffset value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Null when the field is missing or not an IPrimitiveField; otherwise its display value.
        /// </summary>
        private string TryGetString(string fieldName) => TryGetField<IPrimitiveField>(fieldName)?.ToDisplayValue();

        private IReadOnlyCollection<string> TryGetStringCollection(string fieldName)
        {
            IMultiselectChoiceField multiselect = TryGetField<IMultiselectChoiceField>(fieldName);
            // Null choices are skipped, and a missing field or null value gives an empty list,
            // never null.
            return multiselect?.Value!=null
                       ? multiselect.Value.Where(x => x != null).Select(x => x.Description).ToList()
                       : new List<string>();
        }

        private TField TryGetField<TField>(string fieldName) where TField : IPrimitiveField
        {
            // Returns default when the binding was not found or the field is of another type.
            if (_fields.TryGetValue(fieldName, out IPrimitiveField value) && value is TField typedValue)
            {
                return typedValue;
            }

            return default;
        }

        public void ConflictResolved()
        {
            _form.ConflictResolved();
        }

        #region IDisposable

        public void Dispose()
        {
            _form.Workflow.WorkflowStateChanged -= OnFormStateChanged;
            _form.MetaData.PermissionsChanged -= OnPermissionsChanged;

            foreach (IPrimitiveField field in _fields.Values)
            {
                field.ValueChanged -= OnFieldValueChanged;
            }
        }

        #endregion

        #region Equality

        private bool Equals(FormIncidentRecord other)
        {
            if (other == null)
            {
                return false;
            }

            // Two records are equal when their client ids match, even if they wrap different form
            // objects.
            return FormClientId == other.FormClientId;
        }

        public override bool Equals(object other)
        {
            if (!(other is FormIncidentRecord typedOther))
            {
                // Anything other than a FormIncidentRecord falls back to base equality.
                return base.Equals(other);
            }

            return Equals(typedOther);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}

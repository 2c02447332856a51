/*
 * Checks whether the case number typed into a form field is already in use by reusing the incident
 * record search: records held locally are filtered first, then the records gateway is asked for
 * that number. Initialize must run before Activate, which builds the cache and subscribes to the
 * field's value changes; Deactivate undoes both. Each change of the field's value starts a search,
 * and each change of IsValid raises AttachedValidationChanged inside a form edit.
 */
using System.Net;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Core.GatewayClients;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord.Validation
{
    public class CaseNumberValidator : IncidentRecordSearch, ICaseNumberValidator
    {
        private readonly ICultureService                    _cultureService;
        /// <summary>
        /// Starts true, so a field that has not been searched yet counts as valid.
        /// </summary>
        private          bool                               _isValid = true;
        private          IFormInternal?                     _form;
        private          IInternalPrimitiveField<string>?   _caseNumberField;
        public event InternalUpdateEvent<IFormUpdateContext>? AttachedValidationChanged;

        public CaseNumberValidator(
            ILogger<CaseNumberValidator>                                    logger,
            IIncidentRecordsService                                         formRepository,
            IFactory<IRecordsClient>                                       clientFactory,
            ICodeTableService                                               codeTableService,
            IUserSessionService                                             sessionService,
            ICultureService                                                 cultureService)
            : base(logger, formRepository, clientFactory, codeTableService, sessionService)
        {
            _cultureService = cultureService;
        }

        public bool IsValid
        {
            get => _isValid;
            // Equal values are ignored, so the event is raised only on a real change; setting
            // false when it is already false raises nothing.
            private set
            {
                if (value == _isValid) return;
                _isValid = value;
                OnIsValidChanged();
            }
        }

        public IDynamicLabel CreateInvalidValueMessage()
            => new LocaleAwareResource(
                _cultureService,
                () => Resources.DataModel_RecordAlreadyExists);

        public void Initialize(IFormInternal form, IInternalPrimitiveField<string> caseNumberField)
        {
            _form = form;
            _caseNumberField = caseNumberField;
            _caseNumberField.AttachValidation(this);
        }

        public void Activate()
        {
            InitialiseCache();
            _caseNumberField.InternalValueChanged += TextFieldOnValueChanged;
        }

        public void Deactivate()
        {
            _caseNumberField.InternalValueChanged -= TextFieldOnValueChanged;
            DisposeCache();
        }

        protected override bool Prepare(string searchText)
        {
            var prepared = base.Prepare(searchText);
            // The remote step can only set IsValid to false, so this is where a new value gets
            // reset to valid when no local record matches. The result is false whenever a local
            // duplicate is found, even if the base preparation succeeded.
            IsValid = !FilteredDeviceRecords(searchText).Any();
            return prepared && IsValid;
        }

        protected override async Task InternalExecuteUnsafeAsync(
            string searchText, CancellationToken token)
        {
            try
            {
                // A successful fetch means a record with this number already exists. A NotFound
                // response leaves the value that Prepare set, and any other ApiException
                // propagates.
                await Client.GetIncidentRecordByCaseNumberAsync(searchText, token);
                IsValid = false;
            }
            catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                // IsValid is true by default
            }
        }

        /// <summary>
        /// Raised through _form.Edit so that listeners receive the event within a form update
        /// context.
        /// </summary>
        private void OnIsValidChanged()
            => _form!.Edit(
                context => context.FireEvent(AttachedValidationChanged));

        /// <summary>
        /// Searches on the field's current value; the update context is not used.
        /// </summary>
        private void TextFieldOnValueChanged(IFormUpdateContext context)
            => Search(_caseNumberField!.Value);

        /// <summary>
        /// A record counts as a duplicate only if it is editable, its workflow state is not
        /// ReadyToDelete, and its case number matches the field's current value ignoring case, so
        /// "ab-12" matches "AB-12". The comparison uses the field's value, not searchText.
        /// </summary>
        protected override bool FilterRecordLocally(
            IIncidentRecord record, string searchText)
            => record is IEditableIncidentRecord editableRecord
            && editableRecord.Form.Workflow.WorkflowState.State != ClientFormState.ReadyToDelete
            && editableRecord.CaseNumber.Equals(
                _caseNumberField!.Value, StringComparison.InvariantCultureIgnoreCase);
    }
}

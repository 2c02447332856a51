/*
 * Builds form objects from a server DTO, a conflict response, a saved form or a bare form name.
 * Each path resolves a form spec, builds an empty form through CreateBasicForm, then fills it with
 * one load call. CreateBasicForm gathers the form's parts: sections, behaviours, a workflow
 * matching the spec category (or the read-only workflow), a new attachments object and the
 * boundary-lookup flag. The async paths wait for code tables to be provisioned before looking up
 * the spec; the sync paths do not wait. If no spec can be found, an ArgumentException is thrown.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Records.Services.Internal.Model.Form;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Internal.Util;
using Pelravel.Responder.Records.Services.Model;
using IAddressFieldTypeSpec = Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.IAddressFieldTypeSpec;
using AddressPrimitiveBinding = Pelravel.Responder.Core.Configuration.Models.Shared.Binding.AddressPrimitiveBinding;
using AddressFieldSpec = Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive.AddressFormFieldSpec;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.Factory
{
    using Form = Pelravel.Responder.Records.Services.Internal.Model.Form.Form;
    using FormDto = Pelravel.Responder.Core.GatewayClients.Generated.Records.Form;

    public class FormFactory : BaseEditableFormFactory, IFormFactory
    {
        /// <summary>
        /// Every form built by this factory gets this same context instance, passed unchanged into
        /// its constructor.
        /// </summary>
        private readonly IFormContext _formContext;
        private readonly ICodeTableService _codeTableService;
        private readonly IWorkflowFactory _workflowFactory;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IFactory<IFormAttachments> _attachmentsFactory;
        private readonly IExpressionEvaluator _expressionEvaluator;
        private readonly IFormBehaviourFactory _behaviourFactory;
        private readonly ITimeProvider _timeProvider;

        public FormFactory(
            ILogger<FormFactory> logger,
            ISpecService specService,
            ISectionFactory sectionFactory,
            IFieldFactory fieldFactory,
            IJsonPathUtils pathUtils,
            IFormTitleFactory formTitleFactory,
            IFormContext formContext,
            ICodeTableService codeTableService,
            IWorkflowFactory workflowFactory,
            ILoggerFactory loggerFactory,
            IFactory<IFormAttachments> attachmentsFactory,
            IExpressionEvaluator expressionEvaluator,
            IFormBehaviourFactory behaviourFactory,
            ITimeProvider timeProvider
        )
            : base(logger, specService, sectionFactory, fieldFactory, pathUtils, formTitleFactory)
        {
            _formContext = formContext;
            _codeTableService = codeTableService;
            _workflowFactory = workflowFactory;
            _loggerFactory = loggerFactory;
            _attachmentsFactory = attachmentsFactory;
            _expressionEvaluator = expressionEvaluator;
            _behaviourFactory = behaviourFactory;
            _timeProvider = timeProvider;
        }

        /// <summary>
        /// Waits for code-table provisioning before resolving the spec. It then loads the DTO with
        /// the second LoadFromServer argument set to true, unlike CreateTemporary.
        /// </summary>
        public async Task<IFormInternal> CreateFromDistributionAsync(
            FormDto dto,
            CancellationToken cancellationToken
        )
        {
            var formSpec = await GetSpecAsync(dto, cancellationToken);
            return CreateAndPopulate(formSpec, form => form.LoadFromServer(dto, true));
        }

        /// <summary>
        /// Resolves the spec synchronously, so it does not wait for code tables. This assumes specs
        /// can already be looked up when a conflict response is handled.
        /// </summary>
        public IFormInternal CreateFromConflictResponse(FormDto dto)
        {
            var formSpec = GetSpec(dto);
            return CreateAndPopulate(formSpec, form => form.LoadFromConflict(dto));
        }

        /// <summary>
        /// The form always gets the read-only workflow, whatever the spec's category. The DTO is
        /// loaded with loadMagic set to false.
        /// </summary>
        public IFormInternal CreateTemporary(FormDto dto)
        {
            var formSpec = GetSpec(dto);
            var form = CreateReadOnlyForm(formSpec);
            form.LoadFromServer(dto, loadMagic: false);
            return form;
        }

        /// <summary>
        /// The spec comes from the stored DTO, so a saved form needs the same spec lookup as a
        /// fresh distribution.
        /// </summary>
        public async Task<IFormInternal> CreateFromStoredAsync(
            SavedForm saved,
            CancellationToken cancellationToken
        )
        {
            var formSpec = await GetSpecAsync(saved.FormDto, cancellationToken);
            return CreateFromSaved(saved, formSpec);
        }

        /// <summary>
        /// The code-table wait comes before both lookup branches. When the DTO has no form name,
        /// the spec is looked up by dto.Meta.FormCategory. The sync GetSpec reads MetaV2 instead.
        /// </summary>
        private async Task<FormSpec> GetSpecAsync(FormDto dto, CancellationToken cancellationToken)
        {
            var formName = dto.GetFormName();
            await _codeTableService.WaitUntilProvisionedAsync(cancellationToken);
            var formSpec =
                formName != null
                    ? await GetSpecAsync(formName, cancellationToken)
                    : await GetSpecFromCategoryAsync(dto.Meta.FormCategory, cancellationToken);
            // Both lookup branches may return null, and null is turned into the shared "no spec"
            // ArgumentException here.
            return formSpec ?? throw NoSpecException(formName);
        }

        /// <summary>
        /// A named form whose TryGetFormSpec lookup fails falls through to the throw. An unnamed
        /// form returns the category lookup's result directly, with no null check in this method.
        /// </summary>
        private FormSpec GetSpec(FormDto dto)
        {
            var formName = dto.GetFormName();
            if (formName != null)
            {
                if (TryGetFormSpec(formName, out var spec))
                {
                    return spec;
                }
            }
            else
            {
                return GetSpecFromCategory(dto.MetaV2.FormCategory);
            }

            throw NoSpecException(formName);
        }

        private IFormInternal CreateFromSaved(SavedForm savedForm, FormSpec formSpec)
        {
            return CreateAndPopulate(formSpec, form => form.LoadFromStorage(savedForm));
        }

        /// <summary>
        /// The form is fully built before populateAction runs, timeline title included, so the
        /// title exists before any data is loaded.
        /// </summary>
        private IFormInternal CreateAndPopulate(FormSpec formSpec, Action<IFormInternal> populateAction)
        {
            var form = CreateBasicForm(formSpec);
            populateAction(form);
            return form;
        }

        /// <summary>
        /// New forms use TryGetSpec, a different lookup from the TryGetFormSpec used for DTOs. They
        /// are filled with default values instead of loaded data.
        /// </summary>
        public IFormInternal CreateNewForm(string formName)
        {
            if (TryGetSpec(formName, out var formSpec))
            {
                var form = CreateBasicForm(formSpec);
                form.LoadDefaultValue();
                return form;
            }

            throw NoSpecException(formName);
        }

        private Form CreateReadOnlyForm(FormSpec formSpec)
        {
            // The read-only workflow replaces the one the spec's category would give.
            var workFlow = _workflowFactory.GenerateWorkflow(FormCategory.ReadOnly);

            return CreateBasicForm(formSpec, workFlow);
        }

        private Form CreateBasicForm(FormSpec formSpec)
        {
            var formCategory = formSpec.Category;
            // The spec's own category picks the workflow. Editable forms therefore behave
            // according to their configured category.
            var workFlow = _workflowFactory.GenerateWorkflow(formCategory);

            return CreateBasicForm(formSpec, workFlow);
        }

        private Form CreateBasicForm(FormSpec formSpec, IInternalWorkflow workFlow)
        {
            var sections = GetSections(formSpec);
            var behaviours = _behaviourFactory.CreateBehaviours(formSpec);
            // Walks every field in every section, going into nested composites. It keeps the
            // address fields and looks up each one's field type by name in the available spec. For
            // example, one address field inside a nested composite, whose type has
            // LookupBoundaries true, makes the flag true; a form with no address fields gives
            // false.
            var requiresBoundaryLookup = formSpec
                .Sections.SelectMany(GetFieldSpecs)
                .OfType<AddressFieldSpec>()
                .Select(x => SpecService.AvailableSpec.FieldTypes[x.Type])
                .Any(y => y is IAddressFieldTypeSpec { LookupBoundaries: true });

            // _attachmentsFactory.Create() is called once per form, so each form gets its own
            // attachments object.
            var form = new Form(
                _loggerFactory.CreateLogger<Form>(),
                formSpec,
                sections,
                _formContext,
                workFlow,
                _attachmentsFactory.Create(),
                _expressionEvaluator,
                behaviours,
                requiresBoundaryLookup,
                _timeProvider
            );
            // The title is made after construction because CreateFormTitle takes the form as
            // input, and it is stored on the form before the form is returned.
            var title = CreateFormTitle(formSpec.Titles.Timeline, form);
            form.TimelineFormTitle = title;
            return form;
        }

        /// <summary>
        /// If formName is null, string interpolation leaves the name empty in the message.
        /// </summary>
        private static ArgumentException NoSpecException(string? formName)
        {
            return new ArgumentException($"No spec found for formName={formName}");
        }

        /// <summary>
        /// Flattens a composite's field tree in depth-first order. Sections are passed in here as
        /// composites too.
        /// </summary>
        private IEnumerable<IHasFieldType> GetFieldSpecs(ICompositeFieldSpec formSpec)
        {
            foreach (var fieldSpec in formSpec.Fields)
            {
                if (fieldSpec is ICompositeFieldSpec subComposite)
                {
                    foreach (var result in GetFieldSpecs(subComposite))
                    {
                        yield return result;
                    }
                    // Skipping the rest of the loop means a composite field is never yielded
                    // itself, even if it also has a field type. Only its leaf fields are yielded.
                    continue;
                }

                // Fields that are neither composite nor typed are dropped silently.
                if (fieldSpec is IHasFieldType fieldWithType)
                {
                    yield return fieldWithType;
                }
            }
        }
    }
}

/*
 * Turns records-system form data into live form objects, whether that data is a server
 * distribution, a send-conflict reply, a locally saved copy or a blank new form. Each public entry
 * point first resolves the form spec by form name, or by CcRms name when the name is absent. It
 * then builds the form's workflow, sections, behaviours and timeline title through the shared
 * CreateBasicForm path. Only after that does it load the data into the finished form. The async
 * paths wait for code tables to be provisioned before looking up the spec; the synchronous paths
 * do not.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.Factory;

public class FormFactory :
    BaseEditableFormFactory,
    IFormFactory
{
    private readonly IFormContext _formContext;
    private readonly ICodeTableService _codeTableService;
    private readonly IWorkflowFactory _workflowFactory;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IFactory<IFormAttachments> _attachmentsFactory;
    private readonly IExpressionEvaluator _expressionEvaluator;
    private readonly IFormBehaviourFactory _behaviourFactory;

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
        IFormBehaviourFactory behaviourFactory
    ) : base(logger, specService, sectionFactory, fieldFactory, pathUtils, formTitleFactory)
    {
        _formContext = formContext;
        _codeTableService = codeTableService;
        _workflowFactory = workflowFactory;
        _loggerFactory = loggerFactory;
        _attachmentsFactory = attachmentsFactory;
        _expressionEvaluator = expressionEvaluator;
        _behaviourFactory = behaviourFactory;
    }

    #region IFormFactory methods
    
    /// <summary>
    /// Resolves the spec asynchronously, builds an editable form whose workflow comes from the
    /// spec's own FormInfo, then loads the server response and merges its attachments into the
    /// form's attachment set.
    /// </summary>
    public async Task<IFormInternal> CreateFromDistributionAsync(FormResponse formResponse, CancellationToken cancellationToken)
    {
        var formSpec = await GetSpecAsync(formResponse.Form, cancellationToken);

        return CreateAndPopulate(
            formSpec,
            form => { form.LoadFromServer(formResponse, true); }
        );
    }

    /// <summary>
    /// Runs synchronously, so it relies on specs already being available, and throws
    /// ArgumentException when a named spec is missing.
    /// </summary>
    public IFormInternal CreateFromConflictResponse(FormSendResponseV3 conflictResponse)
    {
        var formSpec = GetSpec(conflictResponse.Form);

        return CreateAndPopulate(
            formSpec,
            form => { form.LoadFromConflict(conflictResponse); }
        );
    }
    
    /// <summary>
    /// Unlike the other loaders, this does not go through CreateAndPopulate; it builds the
    /// read-only workflow variant and loads without passing shouldMergeAttachments.
    /// </summary>
    public IFormInternal CreateTemporary(FormResponse formResponse)
    {
        var formSpec = GetSpec(formResponse.Form);
        var form = CreateReadOnlyForm(formSpec);
        
        form.LoadFromServer(formResponse);

        return form;
    }

    public async Task<IFormInternal> CreateFromStoredAsync(SavedForm saved, CancellationToken cancellationToken)
    {
        var formSpec = await GetSpecAsync(saved.FormDto, cancellationToken);
        
        return CreateFromSaved(saved, formSpec);
    }

    /// <summary>
    /// Waits for code-table provisioning before the lookup, because the spec lookup here follows
    /// that wait. The form name takes priority and the CcRms name is only used when the name is
    /// null. When the lookup yields null, the thrown message carries the form name, which is empty
    /// in the text when the CcRms route was taken.
    /// </summary>
    private async Task<FormSpec> GetSpecAsync(FormV3 dto, CancellationToken cancellationToken)
    {
        var name = dto.Meta.FormName;
        await _codeTableService.WaitUntilProvisionedAsync(cancellationToken);

        var formSpec = name != null
            ? await GetSpecAsync(name, cancellationToken)
            : await GetSpecFromCcRmsNameAsync(dto.Meta.CcRmsName, cancellationToken);

        return formSpec ?? throw NoSpecException(name);
    }
    
    /// <summary>
    /// The named route throws on a miss, while the CcRms route returns GetSpecFromCcRms's result as
    /// it comes.
    /// </summary>
    private FormSpec GetSpec(FormV3 dto)
    {
        var formName = dto.Meta.FormName;
        
        return formName != null
            ? TryGetFormSpec(formName, out var spec)
                ? spec
                : throw NoSpecException(formName)
            : GetSpecFromCcRms(dto.Meta.CcRmsName);
    }
    
    private IFormInternal CreateFromSaved(
        SavedForm SavedForm,
        FormSpec formSpec
        )
    {
        return CreateAndPopulate(
            formSpec,
            form => { form.LoadFromStorage(SavedForm); }
        );
    }

    /// <summary>
    /// The form is fully built, with its sections, behaviours and timeline title, before
    /// populateAction runs, so every loader writes into a complete structure.
    /// </summary>
    private IFormInternal CreateAndPopulate(FormSpec formSpec, Action<IFormInternal> populateAction)
    {
        var form = CreateBasicForm(formSpec);
        populateAction(form);
        return form;
    }

    /// <summary>
    /// Looks the spec up through TryGetSpec and fills the form with its configured default values
    /// instead of loading any data; an unknown name throws ArgumentException.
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
    
    /// <summary>
    /// True when some spec maps to the given CcRms name, which is the same lookup used as the
    /// fallback when loading forms.
    /// </summary>
    public bool IsDisplayableForm(string ccRmsName) => GetSpecFromCcRms(ccRmsName) != null;
    
    #endregion

    /// <summary>
    /// Builds a fresh FormInfo from the spec with the flag set to true and generates the workflow
    /// from it in place of formSpec.FormInfo, so the spec's own FormInfo is left untouched.
    /// </summary>
    private Model.Form.Form CreateReadOnlyForm(FormSpec formSpec)
    {
        var formInfo = new FormInfo(formSpec, true);
        var workflow = _workflowFactory.GenerateWorkflow(formInfo);
        return CreateBasicForm(formSpec, workflow);
    }

    private Model.Form.Form CreateBasicForm(FormSpec formSpec)
    {
        var workflow = _workflowFactory.GenerateWorkflow(formSpec.FormInfo);
        return CreateBasicForm(formSpec, workflow);
    }

    private Model.Form.Form CreateBasicForm(FormSpec formSpec, IInternalWorkflow workflow)
    {
        var sections = GetSections(formSpec);
        var behaviours = _behaviourFactory.CreateBehaviours(formSpec);
        
        // Only fetch boundaries if a specific spec requires it
        bool shouldFetchBoundaries = formSpec.Sections.SelectMany(GetFieldSpecs)
            .OfType<AddressFormFieldSpec>()
            .Select(x => SpecService.AvailableSpec.FieldTypes[x.Type])
            .Any(y => y is IAddressFieldTypeSpec { LookupBoundaries: true });
        
        var form = new Model.Form.Form(
            _loggerFactory.CreateLogger<Model.Form.Form>(),
            formSpec,
            sections,
            _formContext,
            workflow,
            _attachmentsFactory.Create(),
            _expressionEvaluator, 
            behaviours, 
            shouldFetchBoundaries);

        // Set after construction because CreateFormTitle takes the form itself as input.
        var timelineFormTitle = CreateFormTitle(formSpec.Titles.Timeline, form);
        form.TimelineFormTitle = timelineFormTitle;

        return form;
    }
    
    private static ArgumentException NoSpecException(string? formName) => new($"No spec found for formName={formName}");
    
    // Logic to flatten the spec for boundary checks
    private IEnumerable<IHasFieldType> GetFieldSpecs(ICompositeFieldSpec formSpec)
    {
        foreach (var field in formSpec.Fields)
        {
            if (field is ICompositeFieldSpec sub)
            {
                var subFields = GetFieldSpecs(sub);
                foreach (var sf in subFields) yield return sf;
            }
            else if (field is IHasFieldType typed)
            {
                yield return typed;
            }
        }
    }
}

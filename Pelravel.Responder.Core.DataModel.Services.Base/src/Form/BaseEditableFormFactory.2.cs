/*
 * Base class for factories that build editable forms from configuration specs. It holds the spec
 * service and the section, field and title factories, and exposes them to subclasses. The
 * synchronous lookups read SpecService.AvailableSpec as it stands. The async lookups first await
 * SpecService.GetSpecAsync. A form spec is found either by exact key in the Forms dictionary or by
 * the first case-insensitive CategoryString match. Search-input specs come from a separate
 * SearchInputForms dictionary.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Form;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public abstract class BaseEditableFormFactory
{
    protected readonly ILogger<BaseEditableFormFactory> Logger;
    protected readonly ISpecService SpecService;
    private readonly ISectionFactory _sectionFactory;
    private readonly IFieldFactory _fieldFactory;
    private readonly IFormTitleFactory _formTitleFactory;

    protected BaseEditableFormFactory(
        ILogger<BaseEditableFormFactory> logger,
        ISpecService specService,
        ISectionFactory sectionFactory,
        IFieldFactory fieldFactory,
        IJsonPathUtils pathUtils,
        IFormTitleFactory formTitleFactory)
    {
        Logger = logger;
        SpecService = specService;
        _sectionFactory = sectionFactory;
        _fieldFactory = fieldFactory;
        PathUtils = pathUtils;
        _formTitleFactory = formTitleFactory;
    }

    protected IJsonPathUtils PathUtils { get; }

    protected ISectionFactory SectionFactory => _sectionFactory;

    protected IFieldFactory FieldFactory => _fieldFactory;

    protected IReadOnlyCollection<IInternalSection> GetSections(FormSpec formSpec)
    {
        // ToList runs CreateSection once per section spec, in spec order, at call time, instead of
        // lazily on every enumeration of the result.
        return formSpec.Sections.Select(section => _sectionFactory.CreateSection(section)).ToList();
    }

    /// <summary>
    /// The returned IDynamicLabel is the type BaseEditableForm.TimelineFormTitle accepts. The form
    /// itself is handed to the title factory together with the spec.
    /// </summary>
    protected IDynamicLabel CreateFormTitle(ITitleSpec titleSpec, IEditableForm form)
    {
        return _formTitleFactory.CreateFormTitle(titleSpec, form);
    }

    /// <summary>
    /// Reads only the currently available spec and does not await a refresh. An unknown name
    /// returns false and leaves formSpec at its default.
    /// </summary>
    protected bool TryGetSpec(string formName, out FormSpec formSpec)
    {
        return SpecService.AvailableSpec.Forms.TryGetValue(formName, out formSpec);
    }

    /// <summary>
    /// Virtual, so subclasses can change where the spec comes from. An unknown form name yields
    /// null rather than an exception.
    /// </summary>
    protected virtual async Task<FormSpec> GetSpecAsync(string formName,
        CancellationToken cancellationToken)
    {
        var specs = await SpecService.GetSpecAsync(cancellationToken);

        return specs.Forms.TryGetValue(formName, out var formSpec) ? formSpec : null;
    }

    protected async Task<FormSpec> GetSpecFromCategoryAsync(string formCategory, CancellationToken cancellationToken)
    {
        var specService = await SpecService.GetSpecAsync(cancellationToken);

        // The match ignores case, so "incident" matches a spec whose CategoryString is "Incident".
        // When several forms share a category, the first one in dictionary enumeration order wins.
        // When none match, the result is null.
        return specService.Forms.Values.FirstOrDefault(x => x.CategoryString.Equals(formCategory, StringComparison.OrdinalIgnoreCase));
    }

    protected FormSpec GetSpecFromCategory(string formCategory)
    {
        return SpecService.AvailableSpec.Forms.Values.FirstOrDefault(x => x.CategoryString.Equals(formCategory, StringComparison.OrdinalIgnoreCase));
    }

    protected bool TryGetFormSpec(string formName, out FormSpec formSpec)
    {
        return SpecService.AvailableSpec.Forms.TryGetValue(formName, out formSpec);
    }

    /// <summary>
    /// Search-input specs live in their own dictionary, so a name present in Forms is not found
    /// here.
    /// </summary>
    protected bool TryGetSearchSpec(string formName, out SearchInputFormSpec formSpec)
    {
        return SpecService.AvailableSpec.SearchInputForms.TryGetValue(formName, out formSpec);
    }
}

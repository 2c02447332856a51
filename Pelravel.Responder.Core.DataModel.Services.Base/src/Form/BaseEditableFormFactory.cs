/*
 * Gives derived form factories shared access to the form specs held by the spec service and to the
 * section, field and title factories they build forms with. The synchronous lookups read the
 * already loaded AvailableSpec, while the async ones await the spec service first. Every lookup
 * reports a missing form through a false return or null rather than by throwing.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchInputs;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public abstract class BaseEditableFormFactory(
    ILogger<BaseEditableFormFactory> logger,
    ISpecService specService,
    ISectionFactory sectionFactory,
    IFieldFactory fieldFactory,
    IJsonPathUtils pathUtils,
    IFormTitleFactory formTitleFactory)
    {
    protected readonly ILogger<BaseEditableFormFactory> Logger = logger;
    protected readonly ISpecService SpecService = specService;

    protected IJsonPathUtils PathUtils { get; } = pathUtils;
    protected ISectionFactory SectionFactory => sectionFactory;
    protected IFieldFactory FieldFactory => fieldFactory;

    /// <summary>
    /// Builds one section per spec section, in spec order. ToList creates the sections once instead
    /// of again on every enumeration.
    /// </summary>
    protected IReadOnlyCollection<IInternalSection> GetSections(FormSpec formSpec) => formSpec.Sections
        .Select(section => sectionFactory.CreateSection(section))
        .ToList();

    protected IDynamicLabel CreateFormTitle(ITitleSpec titleSpec, IEditableForm form) =>
        formTitleFactory.CreateFormTitle(titleSpec, form);

    protected bool TryGetSpec(string formName, out FormSpec formSpec) =>
        SpecService.AvailableSpec.Forms.TryGetValue(formName, out formSpec);

    /// <summary>
    /// Returns null when the form name is absent from the fetched spec. Derived factories may
    /// override how the spec is obtained.
    /// </summary>
    protected virtual async Task<FormSpec?> GetSpecAsync(string formName, CancellationToken cancellationToken) =>
        (await SpecService.GetSpecAsync(cancellationToken)).Forms.TryGetValue(formName, out var formSpec) ? formSpec : null;

    /// <summary>
    /// Scans every form and returns the first whose CcRmsName matches ignoring case, so "Arrest"
    /// finds "ARREST". Returns null when nothing matches.
    /// </summary>
    protected async Task<FormSpec?> GetSpecFromCcRmsNameAsync(string ccRmsName, CancellationToken cancellationToken)
    {
        var specs = await SpecService.GetSpecAsync(cancellationToken);

        return specs.Forms.Values.FirstOrDefault(x =>
            x.CcRmsName.Equals(ccRmsName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Synchronous counterpart that reads the currently available spec through GetFormByCcRmsName.
    /// </summary>
    protected FormSpec? GetSpecFromCcRms(string ccRmsName) => SpecService.AvailableSpec.GetFormByCcRmsName(ccRmsName);

    protected bool TryGetFormSpec(string formName, out FormSpec formSpec) =>
        SpecService.AvailableSpec.Forms.TryGetValue(formName, out formSpec);

    /// <summary>
    /// Search input forms sit in their own dictionary, so a name that TryGetFormSpec finds may not
    /// be found here.
    /// </summary>
    protected bool TryGetSearchSpec(string formName, out SearchInputFormSpec formSpec) =>
        SpecService.AvailableSpec.SearchInputForms.TryGetValue(formName, out formSpec);
}

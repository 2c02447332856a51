/*
 * Limits an incident type choice field to codes whose Id matches an incident type key of one of
 * the currently valid IRFs. The field is captured in Activate and must be set before FilteredCodes
 * is read.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Filters;

public class IncidentTypeFilter : BaseDependentChoiceFilter
{
    private readonly IFormIRFBehaviourInternal _irfBehaviour;
    private IInternalDependentChoiceField? _field;

    public IncidentTypeFilter(IFormIRFBehaviourInternal irfBehaviour)
    {
        _irfBehaviour = irfBehaviour;
    }

    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        _field = (IInternalDependentChoiceField)dependentField;
    }

    public override void Deactivate()
    {
    }

    protected override IEnumerable<Code>? EvaluateCodes()
    {
        return FilterCodesByIds(GetFilteredIDs());
    }

    private IReadOnlyList<string>? GetFilteredIDs()
    {
        // IRFs without a key are dropped and duplicates are removed. For example, keys "A", null,
        // "A", "B" give ["A", "B"]. No valid IRFs gives an empty list, so no codes pass the
        // filter.
        return _irfBehaviour.ValidIRFs
            .Where(x => x.IncidentTypeKey != null)
            .Select(x => x.IncidentTypeKey)
            .Distinct()
            .ToList();
    }

    private IEnumerable<Code>? FilterCodesByIds(IReadOnlyList<string>? ids)
    {
        return ids == null ? _field!.Codes : _field!.Codes.Where(x => ids.Contains(x.Id));
    }
}

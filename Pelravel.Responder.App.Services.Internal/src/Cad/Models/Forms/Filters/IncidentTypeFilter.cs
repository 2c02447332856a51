/*
 * Limits incident type choices to codes whose Id is the incident type key of some currently valid
 * IRF, read from the form's IRF behaviour. The list is computed afresh each time FilteredCodes is
 * read, and the filter raises no change notifications of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Provides filtering logic for incident type choices based on the available IRFs.
/// </summary>
public class IncidentTypeFilter : BaseDependentChoiceFilter
{
    /// <summary>
    /// Source of ValidIRFs, queried on every evaluation.
    /// </summary>
    private readonly IFormIRFBehaviourInternal _irfBehaviour;
    private IInternalDependentChoiceField? _field;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="IncidentTypeFilter"/> class.
    /// </summary>
    /// <param name="irfBehaviour">The IRF behavior within the form used to retrieve valid IRFs</param>
    public IncidentTypeFilter(IFormIRFBehaviourInternal irfBehaviour)
    {
        _irfBehaviour = irfBehaviour;
    }
    
    /// <inheritdoc />
    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        // The cast throws InvalidCastException when the dependent field is not an
        // IInternalDependentChoiceField; the stored field supplies the full code list that is
        // filtered.
        _field = (IInternalDependentChoiceField)dependentField;
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
    }
    
    /// <inheritdoc />
    protected override IEnumerable<Code> EvaluateCodes()
    {
        return FilterCodesByIds(GetFilteredIDs());
    }
    
    /// <summary>
    /// Gets the distinct incident type keys of the valid IRFs, skipping IRFs without a key.
    /// </summary>
    /// <returns>The list of matching incidents based on the IRFs</returns>
    private IReadOnlyList<string>? GetFilteredIDs()
    {
        // Drops IRFs with a null key and collapses duplicates; for example, keys ["A", null, "A",
        // "B"] give ["A", "B"].
        return _irfBehaviour.ValidIRFs
            .Where(x => x.IncidentTypeKey != null)
            .Select(x => x.IncidentTypeKey)
            .Distinct()
            .ToList();
    }
    
    private IEnumerable<Code> FilterCodesByIds(IReadOnlyList<string>? ids)
    {
        if (ids is null)
        {
            return _field!.Codes;
        }
        
        // Keeps the field's own code order; a code passes when its Id equals one of the keys.
        return _field!.Codes.Where(x => ids.Contains(x.Id));
    }
}

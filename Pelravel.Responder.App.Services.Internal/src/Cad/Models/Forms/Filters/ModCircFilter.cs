/*
 * Passes through the codes held by a shared mod-circ behaviour. Activation registers this filter
 * as that behaviour's listener, and deactivation unregisters it. Each change the behaviour reports
 * is turned into the standard filtered-codes notifications. The dependent field itself is never
 * used.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Filters;

/// <summary>
/// Provides filtering and event handling for mod-circ field filtering
/// </summary>
public class ModCircFilter : BaseDependentChoiceFilter, IModCirBehaviourListener
{
    private readonly IModCircSharedBehaviourInternal _modCircBehaviour;
    /// <summary>
    /// Initializes a new instance of the ModCirFilter class using the specified mod-circ behaviour.
    /// </summary>
    /// <param name="modCircBehaviour">The mod-circ behaviour used to determine which codes are valid. Cannot be null.</param>
    public ModCircFilter(IModCircSharedBehaviourInternal modCircBehaviour)
    {
        _modCircBehaviour = modCircBehaviour;
    }
    
    /// <inheritdoc />
    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        // The registration receives the activation context along with the listener.
        _modCircBehaviour.RegisterListener(this, context);
    }

    /// <inheritdoc />
    public override void Deactivate()
    {
        _modCircBehaviour.UnRegisterListener(this);
    }
    
    /// <inheritdoc />
    protected override IEnumerable<Code> EvaluateCodes()
    {
        // Read each time FilteredCodes is evaluated, so the codes always mirror the behaviour's
        // current list.
        return _modCircBehaviour.Codes;
    }
    
    /// <summary>
    /// Handles changes to the mod-circ settings and triggers the code change event.
    /// </summary>
    /// <param name="context">The context in which the mod-circ values were changed.</param>
    public void OnModCirValuesChanged(IFormUpdateContext context)
    {
        // Only sends notifications; the new codes are picked up by the next read of FilteredCodes.
        RaiseCodeChanges(context);
    }
}

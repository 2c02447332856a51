/*
 * Sets the incident type choice field from the shared IRF behaviour. When exactly one valid rule
 * exists, the type comes from that rule; otherwise it comes from the IncidentTypeKey attribute of
 * the code selected in the simple incident type field. It recalculates at activation and whenever
 * that simple field changes. It does nothing when the IRF behaviour has no such field.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

public class IncidentTypeCalculationBehaviour : BaseCalculationBehaviour
{
    private readonly IFormIRFBehaviourInternal _irfBehaviour;

    public IncidentTypeCalculationBehaviour(IFormIRFBehaviourInternal irfBehaviourInternal)
    {
        _irfBehaviour = irfBehaviourInternal;
    }

    public IInternalChoiceField Field { get; private set; }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        Field = (IInternalChoiceField)node;

        if (_irfBehaviour.SimpleIncidentTypeField != null)
        {
            _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged += SimpleIncidentTypeFieldOnInternalValueChanged;
            CalculateValue(context);
        }
    }

    public override void Deactivate()
    {
        if (_irfBehaviour.SimpleIncidentTypeField != null)
        {
            _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged -= SimpleIncidentTypeFieldOnInternalValueChanged;
        }

        base.Deactivate();
    }

    private void SimpleIncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        CalculateValue(context);
    }

    private void CalculateValue(IFormUpdateContext context) 
    {
        // A single valid rule takes precedence over the user's selection; with zero rules, or two
        // or more, the selection decides.
        if (_irfBehaviour.ValidIRFs.Count == 1)
        {
            SetValueById(_irfBehaviour.ValidIRFs.FirstOrDefault()?.IncidentTypeKey, context);
        }
        else if (_irfBehaviour.SimpleIncidentTypeField?.Value == null || _irfBehaviour.GetIncidentInitiate()?.PresetType == IncidentInitiatePresetType.BomgarHelpTicket)
        {
            Field.SetValueFromCalculation(null, context);
        }
        else
        {
            SetValueById(_irfBehaviour.SimpleIncidentTypeField?.Value?.GetAttributeValue("IncidentTypeKey"), context);
        }
    }

    /// <summary>
    /// Resolves the id through the field's code table. A null table, or a null id, leads to null
    /// being written.
    /// </summary>
    private void SetValueById(string id, IFormUpdateContext context)
    {
        var value = Field.CodeTable?.GetCodeById(id);
        Field.SetValueFromCalculation(value, context);
    }
}

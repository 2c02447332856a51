/*
 * Checks that the beats chosen in a field belong to the active plan, and runs the check again when
 * the sector selection changes. Activate looks for the sector field by name among the root node's
 * direct children, subscribes to its value changes, and then runs the base activation. Deactivate
 * removes that subscription.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Validators;

public class ActivePlanBeatValidator : BaseActivePlanValidator
{
    private readonly string _sectorFieldName;
    private IInternalMultiselectChoiceField? _sectorField;

    public ActivePlanBeatValidator(ActivePlan activePlan, ICadFormContextInternal formContext, string areaFieldName, string sectorFieldName)
        : base(activePlan, formContext, areaFieldName)
    {
        _sectorFieldName = sectorFieldName;
    }

    public override void Activate(IInternalMultiselectChoiceField dependentField, IFormUpdateContext context)
    {
        // If the root has no children list or no child matches the name, _sectorField stays null
        // and sector changes never trigger a re-check.
        if (dependentField.RootNode is IHasFieldChildren node)
        {
            _sectorField = node.Children
                .OfType<IInternalMultiselectChoiceField>()
                .FirstOrDefault(x => x.Name == _sectorFieldName);

            if (_sectorField != null)
            {
                _sectorField.InternalValueChanged += SectorFieldOnInternalValueChanged;
            }
        }

        base.Activate(dependentField, context);
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (_sectorField != null)
        {
            _sectorField.InternalValueChanged -= SectorFieldOnInternalValueChanged;
        }
    }

    protected override bool IsValidJurisdiction(Jurisdiction jurisdiction)
    {
        return jurisdiction.IsValidBeat(_sectorField);
    }

    protected override string GetKey(Jurisdiction jurisdiction)
    {
        return jurisdiction.BeatKey;
    }

    protected override string GetErrorMessage(string firstInvalidCode)
    {
        // The format arguments, in order, are the first invalid code, the area field's label and
        // the sector field's label.
        return string.Format(Resources.CAD_InvalidBeatField, firstInvalidCode, AreaField.Label.Value, _sectorField!.Label.Value);
    }

    private void SectorFieldOnInternalValueChanged(IFormUpdateContext context)
    {
        // Re-validation is skipped while the validator has no node.
        if (Node != null)
        {
            Validate(Node, context);
        }
    }
}

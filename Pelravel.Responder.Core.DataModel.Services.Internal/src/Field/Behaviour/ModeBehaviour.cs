/*
 * Sets a field's mode from an ordered list of condition-and-mode pairs, falling back to a default
 * mode when none match. A DynamicValue evaluates the conditions against the field. Whenever its
 * first match changes, the behaviour writes the chosen mode as the field's intrinsic mode. The
 * static New overloads turn form-mode and list-item-mode configuration into these pairs.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;

public class ModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
{
    private readonly IDynamicValue<FieldMode> _dynamicModeValue;

    public ModeBehaviour(
        IPredicateFactory predicateFactory,
        FieldMode defaultMode,
        ICollection<(IConditionSpec, FieldMode)> conditions)
    {
        _dynamicModeValue = new DynamicValue<FieldMode>(predicateFactory, conditions, defaultMode);
    }

    public override void Activate(IInternalField field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        _dynamicModeValue.Activate(field, context);

        _dynamicModeValue.FirstMatchChanged += OnDynamicModeValueChange;

        // Applying the mode once here sets it from the initial evaluation, without waiting for a
        // FirstMatchChanged event.
        OnDynamicModeValueChange(context);
    }

    public override void Deactivate()
    {
        _dynamicModeValue.Deactivate();

        _dynamicModeValue.FirstMatchChanged -= OnDynamicModeValueChange;

        base.Deactivate();
    }

    private void OnDynamicModeValueChange(IFormUpdateContext context)
    {
        var mode = _dynamicModeValue.GetFirstMatchOrDefault();

        Node.SetIntrinsicMode(mode, context);
    }

    public static ModeBehaviour New(IPredicateFactory predicateFactory, BlockingFormMode defaultMode,
        ICollection<DynamicFormModeConditionSpec> modeConditionSpecs)
    {
        // Select and ToList keep the specs in their given order, so the earliest spec comes first
        // when a match is sought; each mode is converted to a FieldMode up front.
        var conditions = modeConditionSpecs.Select(rule => (rule.ConditionSpec, rule.Mode.ToFieldMode())).ToList();

        return new(predicateFactory, defaultMode.ToFieldMode(), conditions);
    }

    public static ModeBehaviour New(IPredicateFactory predicateFactory, BlockingListItemMode defaultMode,
        ICollection<DynamicListItemModeConditionSpec> modeConditionSpecs)
    {
        // This overload does the same mapping for list-item modes and returns the same behaviour
        // type as the form-mode overload.
        var conditions = modeConditionSpecs.Select(rule => (rule.ConditionSpec, rule.Mode.ToFieldMode())).ToList();

        return new(predicateFactory, defaultMode.ToFieldMode(), conditions);
    }
}

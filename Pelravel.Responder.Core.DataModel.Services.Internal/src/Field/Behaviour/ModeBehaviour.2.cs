/*
 * Sets a field's intrinsic mode from a list of conditions plus a default. On activation the
 * condition set is activated and its FirstMatchChanged event is subscribed. The handler then runs
 * once, so the field gets its mode straight away instead of waiting for a condition to change.
 * Every later change re-reads GetFirstMatchOrDefault and writes the result to Node. Deactivate
 * undoes these steps. The two New overloads turn form-level and list-item mode specs into
 * FieldMode pairs with ToFieldMode and share the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Root;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour
{
    public class ModeBehaviour : BaseBehaviour<IInternalField>, IModeBehaviour
    {
        private readonly IDynamicValue<FieldMode> _dynamicModeValue;

        public ModeBehaviour(IPredicateFactory predicateFactory, FieldMode defaultMode, ICollection<(IConditionSpec ConditionSpec, FieldMode Mode)> conditions)
        {
            _dynamicModeValue = new DynamicValue<FieldMode>(predicateFactory, conditions, defaultMode);
        }

        public override void Activate(IInternalField field, IFormUpdateContext context)
        {
            base.Activate(field, context);
            _dynamicModeValue.Activate(field, context);
            _dynamicModeValue.FirstMatchChanged += OnDynamicModeValueChange;
            // Without this call the field would keep its previous mode until the first condition
            // change.
            OnDynamicModeValueChange(context);
        }

        public override void Deactivate()
        {
            _dynamicModeValue.Deactivate();
            // Unsubscribing stops later condition changes from reaching OnDynamicModeValueChange.
            _dynamicModeValue.FirstMatchChanged -= OnDynamicModeValueChange;
            base.Deactivate();
        }

        private void OnDynamicModeValueChange(IFormUpdateContext context)
        {
            FieldMode fieldMode = _dynamicModeValue.GetFirstMatchOrDefault();
            Node.SetIntrinsicMode(fieldMode, context);
        }

        public static ModeBehaviour New(IPredicateFactory predicateFactory, BlockingFormMode defaultMode, ICollection<DynamicFormModeConditionSpec> modeConditionSpecs)
        {
            // Each spec becomes a (condition, mode) pair, in the same order as the input. ToList
            // materializes the projection so it is built once and can be passed where an
            // ICollection is required.
            var conditions = modeConditionSpecs.Select(rule =>
                (ConditionSpec: rule.ConditionSpec as IConditionSpec, Mode: rule.Mode.ToFieldMode())).ToList();
            
            var defaultFieldMode = defaultMode.ToFieldMode();
            
            return new ModeBehaviour(predicateFactory, defaultFieldMode, conditions);
        }

        public static ModeBehaviour New(IPredicateFactory predicateFactory, BlockingListItemMode defaultMode, ICollection<DynamicListItemModeConditionSpec> modeConditionSpecs)
        {
            // Same mapping as the form-mode overload, applied to list-item mode specs.
            var conditions = modeConditionSpecs.Select(rule =>
                (ConditionSpec: rule.ConditionSpec as IConditionSpec, Mode: rule.Mode.ToFieldMode())).ToList();
            
            var defaultFieldMode = defaultMode.ToFieldMode();
            
            return new ModeBehaviour(predicateFactory, defaultFieldMode, conditions);
        }
    }
}

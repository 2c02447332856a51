/*
 * Evaluates a condition over the items of a list field by building one child condition per item
 * and combining their values as all, any, or a count within a range. Activation subscribes to the
 * list field's value changes. Each change rebuilds the child conditions through the base class's
 * refresh step and then notifies listeners. Subclasses decide which child conditions to create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public abstract class BaseListItemsCondition : BaseCompositeCondition
    {
        protected enum ConditionMatch
        {
            All,
            Any,
            Range
        }

        protected readonly IInternalListField ListField;
        /// <summary>
        /// Selects how Evaluate combines the child values; the bounds below are read only in Range
        /// mode.
        /// </summary>
        private readonly ConditionMatch _match;
        /// <summary>
        /// A null bound means no limit on that side, because a lifted comparison against null is
        /// false.
        /// </summary>
        private readonly int? _min;
        private readonly int? _max;

        protected BaseListItemsCondition(IInternalListField listField, ConditionMatch match, int? min, int? max)
        {
            ListField = listField;
            _match = match;
            _min = min;
            _max = max;
        }

        protected abstract IReadOnlyCollection<ICondition> CreatePredicates();

        protected override void ActivateInternal()
        {
            // The handler is attached and Predicates is assigned before the base activation runs.
            ListField.InternalValueChanged += RefreshPredicatesAndFire;
            UpdatePredicates();
            base.ActivateInternal();
        }

        public override void Deactivate()
        {
            // Reverses activation: the base is deactivated first, then the list subscription is
            // removed.
            base.Deactivate();
            ListField.InternalValueChanged -= RefreshPredicatesAndFire;
        }

        protected void RefreshPredicatesAndFire(IFormUpdateContext context)
        {
            // The rebuild is handed to the base refresh step, so the child set always matches the
            // current list items before listeners are told.
            RefreshPredicates(UpdatePredicates);
            OnSourceChanged(context);
        }

        private void UpdatePredicates()
        {
            Predicates = CreatePredicates();
        }

        protected override bool Evaluate()
        {
            switch (_match)
            {
                case ConditionMatch.Any:
                    // With no items, Any gives false while All gives true.
                    return Predicates.Any(p => p.Value);
                case ConditionMatch.All:
                    return Predicates.All(p => p.Value);
                case ConditionMatch.Range:
                    return RangeCheck();
                default:
                    throw new ArgumentOutOfRangeException(nameof(_match), _match, null);
            }
        }

        private bool RangeCheck()
        {
            var satisfied = Predicates.Count(p => p.Value);
            // Example: min 2, max null, 3 satisfied gives 3<2 false and 3>null false, so true;
            // with 1 satisfied, 1<2 is true, so false.
            return !(satisfied < _min) && !(satisfied > _max);
        }
    }
}

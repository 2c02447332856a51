/*
 * Evaluates a child condition for each list item selected in a multiselect list-item choice field
 * and combines the results by Any, All or a min–max Range. The base list-items condition receives
 * the choice field's list together with that match mode. This class supplies the child conditions:
 * CreatePredicates builds one for each list entry whose ID is among the selected IDs. It also
 * listens to the choice field, so a change in selection triggers the inherited refresh handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    // Creates a predicate based on the interior of N of the nested items in a list of lists. Used to determine exit
    // points in dynamically defined forms.
    public class ReferencedListItemsCondition : BaseListItemsCondition
    {
        private readonly IPredicateFactory _predicateFactory;
        private readonly IConditionSpec _childSpec;
        private readonly IInternalMultiselectListItemChoiceField _listItemChoiceField;

        /// <summary>
        /// The match value is converted inside the base constructor call, so an unmapped
        /// ReferencedListItemsMatch throws before any field here is assigned.
        /// </summary>
        public ReferencedListItemsCondition(
            IPredicateFactory predicateFactory,
            IConditionSpec childSpec,
            IInternalMultiselectListItemChoiceField listItemChoiceField,
            ReferencedListItemsMatch match,
            int? min,
            int? max)
            : base(listItemChoiceField.InternalListField, ConvertCondition(match), min, max)
        {
            _predicateFactory = predicateFactory;
            _childSpec = childSpec;
            _listItemChoiceField = listItemChoiceField;
        }

        protected override void ActivateInternal()
        {
            // Subscribed before the base activation runs; Deactivate removes the same handler
            // before the base teardown.
            _listItemChoiceField.InternalValueChanged += RefreshPredicatesAndFire;

            base.ActivateInternal();
        }

        public override void Deactivate()
        {
            _listItemChoiceField.InternalValueChanged -= RefreshPredicatesAndFire;

            base.Deactivate();
        }

        protected override IReadOnlyCollection<ICondition> CreatePredicates()
        {
            // Entries keep the list's order, not the selection order, and selected IDs with no
            // matching entry are skipped. For example, selected IDs b and d over contents a, b and
            // c yield one predicate, for b.
            return ListField!.Contents!
                .Where(x => _listItemChoiceField.Value.ToNonNull().Contains(x.ID))
                .Select(y => _predicateFactory.CreatePredicate(_childSpec, y))
                .ToList();
        }

        private static ConditionMatch ConvertCondition(ReferencedListItemsMatch match)
        {
            return match switch
            {
                ReferencedListItemsMatch.Any => ConditionMatch.Any,
                ReferencedListItemsMatch.All => ConditionMatch.All,
                ReferencedListItemsMatch.Range => ConditionMatch.Range,
                _ => throw new ArgumentOutOfRangeException(nameof(match), match, null)
            };
        }
    }
}

/*
 * Builds one child condition per list item from a single condition spec through the predicate
 * factory. The list-items base then combines these child conditions by any, all or range. The
 * configured match value is translated to the base's own enum during construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class ListChildrenCondition : BaseListItemsCondition
    {
        private readonly IPredicateFactory _predicateFactory;
        private readonly IConditionSpec _childSpec;
        /// <summary>
        /// The same list field that is passed to the base as ListField.
        /// </summary>
        private readonly IInternalListField _listField;

        public ListChildrenCondition(IPredicateFactory predicateFactory, IConditionSpec childSpec,
            IInternalListField listField, ListChildrenConditionMatch match, int? min, int? max
        ) : base(listField, ConvertCondition(match), min, max)
        {
            _predicateFactory = predicateFactory;
            _childSpec = childSpec;
            _listField = listField;
        }

        protected override IReadOnlyCollection<ICondition> CreatePredicates()
        {
            // Runs on activation and on every list value change. Items are copied into a list, so
            // the child set stays fixed until the next refresh; for example, three items give
            // three child conditions built from the same spec.
            return _listField.Contents.Select(x => _predicateFactory.CreatePredicate(_childSpec, x)).ToList();
        }

        private static ConditionMatch ConvertCondition(ListChildrenConditionMatch match)
        {
            // An unknown match value throws while the base constructor arguments are evaluated,
            // before any field is stored.
            return match switch
            {
                ListChildrenConditionMatch.Any => ConditionMatch.Any,
                ListChildrenConditionMatch.All => ConditionMatch.All,
                ListChildrenConditionMatch.Range => ConditionMatch.Range,
                _ => throw new ArgumentOutOfRangeException(nameof(match), match, null)
            };
        }
    }
}

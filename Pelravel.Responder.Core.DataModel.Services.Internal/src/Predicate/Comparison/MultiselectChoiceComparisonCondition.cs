/*
 * Tests whether a multiselect choice field contains, or lacks, an item whose bound property
 * matches a single string value. Evaluate reads the comparison string and the field's current item
 * list. A blank comparison string is treated as null and only decides whether the list itself is
 * null. Otherwise the property named by the binding is read from each item and compared to the
 * string by ordinary string equality, and Eq means at least one item matches.
 */
using System;
using System.Linq;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    /// <summary>
    /// Compares the values of a multiselect choice field against a single value
    /// </summary>
    /// <seealso cref="Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison.BaseUntypedComparisonCondition" />
    public class MultiselectChoiceComparisonCondition : BaseUntypedComparisonCondition
    {
        private readonly IInternalMultiselectChoiceField _source1;
        private readonly IValueSource<string?> _source2;
        private readonly string _binding;
        private readonly MultiselectChoiceComparisonConditionOperator _op;

        public MultiselectChoiceComparisonCondition(
            IInternalMultiselectChoiceField source1,
            IValueSource<string?> source2,
            string binding,
            MultiselectChoiceComparisonConditionOperator op)
            : base(source1, source2)
        {
            _source1 = source1;
            _source2 = source2;
            // A null, empty or whitespace binding falls back to the code property.
            _binding = string.IsNullOrWhiteSpace(binding) ? "code" : binding;
            _op = op;
        }

        protected override bool Evaluate()
        {
            var comparisonValue = _source2.Value;
            var isNullComparison = string.IsNullOrWhiteSpace(comparisonValue);

            var sourceList = _source1.Value;

            // For a blank comparison, Eq is true only for a null list, so an empty but non-null
            // list gives false. Any operator other than Eq behaves as Ne.
            if (isNullComparison)
            {
                switch (_op)
                {
                    case MultiselectChoiceComparisonConditionOperator.Eq:
                        return sourceList == null;
                    case MultiselectChoiceComparisonConditionOperator.Ne:
                    default:
                        return sourceList != null;
                }
            }

            // A null list cannot contain the value, so only Ne is satisfied.
            if (sourceList == null)
            {
                return _op == MultiselectChoiceComparisonConditionOperator.Ne;
            }

            // Operators other than Eq share the Ne branch. It is true when no item's bound
            // property equals the value, for example items coded A and B tested against C.
            switch (_op)
            {
                case MultiselectChoiceComparisonConditionOperator.Eq:
                    return sourceList.Any(x => x.GetCodeProperty(_binding) == comparisonValue);
                case MultiselectChoiceComparisonConditionOperator.Ne:
                default:
                    return !sourceList.Any(x => x.GetCodeProperty(_binding) == comparisonValue);
            }
        }
    }
}

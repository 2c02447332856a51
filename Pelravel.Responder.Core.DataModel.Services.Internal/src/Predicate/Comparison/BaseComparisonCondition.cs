/*
 * Evaluates a binary comparison between two typed value sources under a configured operator, and
 * leaves the null test and the ordering of non-null values to subclasses. The untyped base
 * receives the same two sources so it can subscribe to their changes. This class keeps typed
 * references so that Evaluate can read both current values and pass them to Compare. Null handling
 * runs first, so CompareNonNull is only reached once neither value is null.
 */
using System;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    public abstract class BaseComparisonCondition<TValue> : BaseUntypedComparisonCondition
    {
        private readonly IValueSource<TValue> _source1;
        private readonly IValueSource<TValue> _source2;
        private readonly ComparisonConditionOperator _op;

        public BaseComparisonCondition(IValueSource<TValue> source1, IValueSource<TValue> source2, ComparisonConditionOperator op)
            : base(source1, source2)
        {
            _source1 = source1;
            _source2 = source2;
            _op = op;
        }

        protected override bool Evaluate()
        {
            return Compare(_source1.Value, _source2.Value, _op);
        }

        /// <summary>
        /// Called only after IsNull has returned false for both values.
        /// </summary>
        protected abstract int CompareNonNull(TValue value1, TValue value2);
        protected abstract bool IsNull(TValue value);

        protected bool Compare(TValue value1, TValue value2, ComparisonConditionOperator op)
        {
            var isNull1 = IsNull(value1);
            var isNull2 = IsNull(value2);

            // If either side is null, no ordering is asked for. Two nulls count as equal, so Eq,
            // Ge and Le are true; with one null, only Ne is true. For example, null vs 5 gives Ne
            // true and Ge false.
            if (isNull1 || isNull2)
            {
                var bothNull = isNull1 && isNull2;

                return op switch
                {
                    ComparisonConditionOperator.Eq => bothNull,
                    ComparisonConditionOperator.Ne => !bothNull,
                    ComparisonConditionOperator.Gt => false,
                    ComparisonConditionOperator.Ge => bothNull,
                    ComparisonConditionOperator.Lt => false,
                    ComparisonConditionOperator.Le => bothNull,
                    _ => throw new ArgumentOutOfRangeException(nameof(op), op, null)
                };
            }

            // The sign follows CompareTo: negative when value1 is smaller, zero when equal and
            // positive when larger. For example, 3 vs 7 gives a negative result, so Lt and Le are
            // true.
            var compareResult = CompareNonNull(value1, value2);

            return op switch
            {
                ComparisonConditionOperator.Eq => compareResult == 0,
                ComparisonConditionOperator.Ne => compareResult != 0,
                ComparisonConditionOperator.Gt => compareResult > 0,
                ComparisonConditionOperator.Ge => compareResult >= 0,
                ComparisonConditionOperator.Lt => compareResult < 0,
                ComparisonConditionOperator.Le => compareResult <= 0,
                _ => throw new ArgumentOutOfRangeException(nameof(op), op, null)
            };
        }
    }
}

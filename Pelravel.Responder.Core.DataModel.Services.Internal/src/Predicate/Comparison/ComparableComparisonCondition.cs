/*
 * Compares two values of a type implementing IComparable<T> by that type's own CompareTo ordering.
 */
using System;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    public class ComparableComparisonCondition<T> : BaseComparisonCondition<T>
        where T : IComparable<T>
    {
        public ComparableComparisonCondition(IValueSource<T> source1, IValueSource<T> source2, ComparisonConditionOperator op)
            : base(source1, source2, op)
        {
        }

        protected override int CompareNonNull(T value1, T value2)
        {
            return value1.CompareTo(value2);
        }

        protected override bool IsNull(T value)
        {
            // For a non-nullable value type this is never true, so every value takes the ordering
            // path.
            return value == null;
        }
    }
}

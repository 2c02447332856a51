/*
 * Compares two nullable value-type values, such as int? or DateTime?, by the ordering of the
 * underlying type; a value without HasValue counts as null.
 */
using System;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    public class NullableComparableComparisonCondition<T> : BaseComparisonCondition<T?>
        where T : struct, IComparable<T>
    {
        public NullableComparableComparisonCondition(IValueSource<T?> source1, IValueSource<T?> source2, ComparisonConditionOperator op)
            : base(source1, source2, op)
        {
        }

        protected override int CompareNonNull(T? value1, T? value2)
        {
            // This is reached only after the base class's null branch has been passed, and it
            // compares the unwrapped values; for example, 2 vs 9 gives a negative number.
            return value1!.Value.CompareTo(value2!.Value); // here I know they're not null
        }

        protected override bool IsNull(T? value)
        {
            return value == null;
        }
    }
}

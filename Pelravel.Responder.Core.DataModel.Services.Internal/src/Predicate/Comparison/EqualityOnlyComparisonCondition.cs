/*
 * Compares two values by equality alone, for types without an ordering, and treats the type's
 * default value as null.
 */
using System;
using System.Collections.Generic;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate.Comparison
{
    public class EqualityOnlyComparisonCondition<TValue> : BaseComparisonCondition<TValue>
    {
        public EqualityOnlyComparisonCondition(IValueSource<TValue> source1, IValueSource<TValue> source2, ComparisonConditionOperator op)
            : base(source1, source2, op)
        {
        }

        protected override int CompareNonNull(TValue value1, TValue value2)
        {
            // Only 0 or 1 comes back, so Lt is never true for two non-null values and Le is true
            // only when they are equal.
            return value1!.Equals(value2) ? 0 : 1;
        }

        protected override bool IsNull(TValue value)
        {
            // For value types the default counts as null, so an int 0 goes through the null rules:
            // 0 Eq 0 is true and 0 Ne 5 is true.
            return EqualityComparer<TValue>.Default.Equals(value, default);
        }
    }
}

/*
 * Tests a single child code against a parent, given either as a parent code or as a parent string
 * value with a filterBy name. Both forms are handed straight to the dependent-child base, and this
 * class supplies only the child values.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    /// <summary>
    /// Creates a predicate based on the relationship of a code with a single parent code
    /// </summary>
    public class SingleDependentChildCondition : BaseDependentChildCondition
    {
        private readonly IValueSource<Code?> _childValue;

        public SingleDependentChildCondition(IValueSource<Code?> childValue, IValueSource<Code> parentValue)
            : base(childValue, parentValue)
        {
            _childValue = childValue;
        }

        public SingleDependentChildCondition(IValueSource<Code?> childValue, IValueSource<string> parentFilterValue, string filterBy)
            : base(childValue, parentFilterValue, filterBy)
        {
            _childValue = childValue;
        }

        /// <summary>
        /// Wraps the child value in a one-element sequence, so a null child code still appears as
        /// one null entry rather than an empty sequence; it is re-read on each access.
        /// </summary>
        protected override IEnumerable<Code?> ChildValues => new[] {_childValue.Value};
    }
}

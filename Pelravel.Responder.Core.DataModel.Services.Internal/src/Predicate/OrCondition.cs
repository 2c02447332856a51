/*
 * True when at least one child condition is true, and false when there are no children.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class OrCondition : BaseCompositeCondition
    {
        public OrCondition(IEnumerable<ICondition> predicates) : base(predicates)
        {
        }

        protected override bool Evaluate()
        {
            return Predicates.Any(p => p.Value);
        }
    }
}

/*
 * A composite condition that holds only when every child condition currently holds, recomputed by
 * the base class whenever a child reports a change.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
	public class AndCondition : BaseCompositeCondition
	{
		public AndCondition(IEnumerable<ICondition> predicates) : base(predicates)
		{
		}

		protected override bool Evaluate()
		{
			// All returns true for no children, so an empty AndCondition evaluates to true.
			return Predicates.All(p => p.Value);
		}
	}
}

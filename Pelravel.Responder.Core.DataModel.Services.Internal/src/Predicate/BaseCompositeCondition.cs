/*
 * Shared base for conditions made of child conditions. Activating subscribes to each child's
 * change event and then activates that child, and deactivating undoes both. The derived class's
 * Evaluate combines the cached child values into this condition's value.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
	public abstract class BaseCompositeCondition : BaseCondition
	{
		protected IReadOnlyCollection<ICondition> Predicates { get; set; }

		protected BaseCompositeCondition() : this(new List<ICondition>())
		{
		}

		protected BaseCompositeCondition(IEnumerable<ICondition> predicates)
		{
			// The sequence is copied into a list, so later enumeration sees a fixed set of
			// children.
			Predicates = predicates.ToList();
		}

		protected override void ActivateInternal()
		{
			Predicates.ForEach(p =>
			{
				p.ValueChanged += OnSourceChanged;
				p.Activate();
			});
		}

		public override void Deactivate()
		{
			Predicates.ForEach(p =>
			{
				p.ValueChanged -= OnSourceChanged;
				p.Deactivate();
			});
		}

		protected void RefreshPredicates(Action action)
		{
			// Unsubscribes from the current children before action replaces them, then hooks and
			// activates the new set. ActivateInternal does not re-evaluate this condition, so
			// Value changes only on the next child change.
			Deactivate();
			action();
			ActivateInternal();
		}
	}
}

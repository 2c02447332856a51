/*
 * Base for conditions that cache a boolean Value and raise ValueChanged only when a re-evaluation
 * flips it. Activate lets the subclass hook its sources first and then computes the initial value.
 * Later source events arrive through OnSourceChanged.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
	public abstract class BaseCondition : ICondition
	{
		public event InternalUpdateEvent<IFormUpdateContext> ValueChanged;

		public bool Value { get; private set; }

		public abstract void Deactivate();

		public void Activate()
		{
			ActivateInternal();

			// The initial value is assigned without raising ValueChanged, so listeners are not
			// told about the first result.
			Value = Evaluate();
		}

		protected abstract void ActivateInternal();

		protected abstract bool Evaluate();

		protected void OnSourceChanged(IFormUpdateContext context)
		{
			SetValue(context);
		}

		private void SetValue(IFormUpdateContext context)
		{
			var value = Evaluate();
			// An unchanged result raises nothing, so listeners see only real transitions between
			// true and false.
			if (Value != value)
			{
				Value = value;
				
				FireValueChanged(context);
			}
		}

		private void FireValueChanged(IFormUpdateContext context)
		{
			ValueChanged?.Invoke(context);
		}
	}
}

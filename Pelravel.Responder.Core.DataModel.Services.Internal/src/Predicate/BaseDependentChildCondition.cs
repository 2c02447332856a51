/*
 * Checks child code values against a parent in one of two modes. In filter mode it compares a
 * named code property with a parent string. Otherwise it tests membership in the parent code's
 * DependentCodes list. It is true when at least one child code fails that check, and it
 * re-evaluates when the child source or the parent source in use changes.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
	public abstract class BaseDependentChildCondition : BaseCondition
	{
		private readonly IValueSource _childValueSource;
		private readonly IValueSource<Code> _parentValue;
		private readonly IValueSource<string> _parentFilterValue;

		private readonly string _filterBy;

		protected abstract IEnumerable<Code> ChildValues { get; }

		protected BaseDependentChildCondition(IValueSource childValueSource, IValueSource<Code> parentValue)
		{
			_childValueSource = childValueSource;
			_parentValue = parentValue;
		}

		protected BaseDependentChildCondition(IValueSource childValueSource, IValueSource<string> parentFilterValue, string filterBy)
		{
			_childValueSource = childValueSource;
			_parentFilterValue = parentFilterValue;
			_filterBy = filterBy;
		}

		protected override bool Evaluate()
		{
			// && binds tighter than ||, so the result is false when there is no parent code and no
			// filter name, or when there are no child values or the first one is null.
			if (_parentValue?.Value == null && string.IsNullOrEmpty(_filterBy) || ChildValues?.FirstOrDefault() == null)
			{
				return false;
			}

			// The mode follows the constructor used, because only the filter constructor sets
			// _filterBy.
			if (_filterBy != null)
			{
				return ChildValues.Any(EvaluateCodeForFilter);
			}
			else
			{
				return ChildValues.Any(EvaluateCodeForParent);
			}
		}

		private bool EvaluateCodeForFilter(Code code)
		{
			// A missing property and a missing parent value both count as an empty string, so a
			// code without the property matches an empty parent filter. Example: property "A"
			// against parent "B" gives true, which is a mismatch.
			var codeProperty = code.GetCodeProperty(_filterBy) ?? string.Empty;
			var filterValue = _parentFilterValue.Value ?? string.Empty;

			return codeProperty != filterValue;
		}

		private bool EvaluateCodeForParent(Code code)
		{
			// True when the child code's Id is absent from the parent code's dependent list.
			return !_parentValue.Value.DependentCodes.Contains(code.Id);
		}

		protected override void ActivateInternal()
		{
			// Subscribes to the child source and to the parent source for the active mode only.
			// Deactivate must make the same choice to remove the matching handler.
			_childValueSource.InternalValueChanged += OnSourceChanged;

			if (_filterBy != null)
			{
				_parentFilterValue.InternalValueChanged += OnSourceChanged;
			}
			else
			{
				_parentValue.InternalValueChanged += OnSourceChanged;
			}
		}

		public override void Deactivate()
		{
			_childValueSource.InternalValueChanged -= OnSourceChanged;

			if (_filterBy != null)
			{
				_parentFilterValue.InternalValueChanged -= OnSourceChanged;
			}
			else
			{
				_parentValue.InternalValueChanged -= OnSourceChanged;
			}
		}
	}
}

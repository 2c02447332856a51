/*
 * True when the watched value equals any value in a collection of candidate sources. Only the
 * watched source is subscribed, so a change in a candidate source does not trigger re-evaluation
 * on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class InCondition<T> : BaseCondition
    {
        private readonly IValueSource<T> _valueSource;
        private readonly ICollection<IValueSource<T>> _values;

        public InCondition(IValueSource<T> valueSource, ICollection<IValueSource<T>> values)
        {
            _valueSource = valueSource;
            _values = values;
        }

        protected override bool Evaluate()
        {
            // A null watched value never matches. An empty candidate collection also gives false.
            if (_valueSource.Value == null)
            {
                return false;
            }

            return _values.Any(CompareToValue);
        }

        protected override void ActivateInternal()
        {
            _valueSource.InternalValueChanged += OnSourceChanged;
        }

        public override void Deactivate()
        {
            _valueSource.InternalValueChanged -= OnSourceChanged;
        }

        private bool CompareToValue(IValueSource<T> other)
        {
            // Equals is called on the candidate's value, with the watched value as the argument.
            return other.Value!.Equals(_valueSource.Value);
        }
    }
}

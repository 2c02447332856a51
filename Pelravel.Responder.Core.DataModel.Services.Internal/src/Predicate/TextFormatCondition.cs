/*
 * Checks whether a text value has a required format and re-evaluates when the value source reports
 * a change. Email is the only format handled, and the value is passed to EmailValidation as is,
 * null included.
 */
using System;

using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Validation;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class TextFormatCondition : BaseCondition
    {
        private readonly IValueSource<string?> _valueSource;
        private readonly TextFormat _format;

        public TextFormatCondition(IValueSource<string?> valueSource, TextFormat format)
        {
            _valueSource = valueSource;
            _format = format;
        }

        protected override bool Evaluate()
        {
            // Any other TextFormat throws only when the condition is evaluated, not when it is
            // constructed.
            return _format switch
            {
                TextFormat.Email => EmailValidation.Validate(_valueSource.Value),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        protected override void ActivateInternal()
        {
            _valueSource.InternalValueChanged += OnSourceChanged;
        }

        public override void Deactivate()
        {
            _valueSource.InternalValueChanged -= OnSourceChanged;
        }
    }
}

/*
 * Base for fields holding a single typed value. The value is read under RootLock and set through
 * three routes: user edits wrapped in Edit, calculations, and default loading or reset.
 * SetValueUnsafe coerces arbitrary input to TValue and records text that cannot be represented.
 * SetValue then stores the value, tracks whether it is an unedited default, and raises a change
 * notification or a completeness recalculation. An optional calculation behaviour is activated,
 * deactivated and disposed along with the field.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
	public abstract class BasePrimitiveField<TValue> : BaseField, IInternalPrimitiveField<TValue>
	{
		/// <summary>
		/// May be null. Every use goes through the null-conditional operator.
		/// </summary>
		private readonly ICalculationBehaviour _calculationBehaviour;
		private TValue _value;

		protected BasePrimitiveField(
			ILogger<BasePrimitiveField<TValue>> logger,
			IFieldContext context,
			IPrimitiveProducingFieldConfig fieldConfig,
			DataType dataType,
			IValidationBehaviour validationBehaviour) : base(logger, context, fieldConfig, dataType, validationBehaviour)
		{
			_calculationBehaviour = fieldConfig.CalculatedValueBehaviour;
		}

		public bool IsDefaultAndUnedited
		{
			get => _isDefaultAndUnedited;
		}

		/// <summary>
		/// Set to true by a default load or a reset. Cleared by any SetValue that changes the value
		/// without the default flag.
		/// </summary>
		private bool _isDefaultAndUnedited = false;

		protected abstract TValue GetDefaultValue();

		public override void LoadDefaultValue(IFormUpdateContext context)
		{
			SetValue(GetDefaultValue(), context, isDefault: true);
		}
		
		public override void ResetToDefaultValue(IFormUpdateContext context)
		{
			// The reset goes through SetValueUnsafe, so the default is coerced and any
			// unrepresentable text is cleared. The flag is set afterwards because the inner
			// SetValue call clears it whenever the value changed.
			SetValueUnsafe(GetDefaultValue(), context);
			_isDefaultAndUnedited = true;
		}

		public virtual bool HasDefaultValue()
		{
			// For a non-nullable value type, the null comparison is always false, so this always
			// returns true.
			return GetDefaultValue() != null;
		}

		public string ToEditString()
		{
			return ToEditString(Value) ?? string.Empty;
		}

		protected virtual string ToEditString(TValue value)
		{
			return ToDisplayString(Value);
		}

		public FieldDisplayValue ToFieldDisplayValue()
		{
			return new FieldDisplayValue(ToDisplayString(), UnrepresentableValue);
		}

		public string ToDisplayValue()
		{
			return ToFieldDisplayValue().GetDisplayValue();
		}

		public override string ToFormattedString(string responderFormat)
		{
			return ToDisplayString(Value);
		}

		private string ToDisplayString() => ToDisplayString(Value) ?? string.Empty;
		protected abstract string ToDisplayString(TValue value);

		public TValue Value
		{
			get
			{
				lock (RootLock)
				{
					// While the field is unavailable, readers see default(TValue), but the stored
					// value is kept.
					return IsAvailable ? _value : default(TValue);
				}
			}
		}

		public virtual bool SetValueFromEdit(object value)
		{
			return Edit(context =>
			{
				return SetValueUnsafe(value, context);
			});
		}

		public virtual bool SetValueFromCalculation(object value, IFormUpdateContext context)
		{
			return SetValueUnsafe(value, context);
		}

		protected virtual bool SetValueUnsafe(object value, IFormUpdateContext context)
		{
			bool validAssigned;
			string unrepresentableValue = null;

			switch (value)
			{
				// This case is checked first so that an empty string clears the field even when
				// TValue is string, instead of being stored as text.
				case "":
					SetValue(default(TValue), context);
					validAssigned = true;
					break;
				case TValue tValue:
					SetValue(CanonicalizeValue(tValue), context);
					validAssigned = true;
					break;
				// The base TryParse always fails, so this case only applies in subclasses that
				// override it. When TValue is string, the earlier TValue case already takes every
				// non-empty string.
				case string text when TryParse(text, out var parsed):
					SetValue(parsed, context);
					validAssigned = true;
					break;
				case string text:
					// The text is kept as the unrepresentable value, the value is cleared, and
					// false is returned. Example: "abc" sent to a field whose TryParse fails.
					unrepresentableValue = text;
					SetValue(default(TValue), context);
					validAssigned = false;
					break;
				default:
					// This case is reached by null and by objects of any other type. It clears the
					// value but still reports success.
					SetValue(default(TValue), context);
					validAssigned = true;
					break;
			}

			// Every branch except unparseable text passes null here, which clears any earlier
			// unrepresentable value.
			SetUnrepresentableValue(unrepresentableValue, context);

			return validAssigned;
		}

		protected void SetValue(TValue value, IFormUpdateContext context, bool isDefault = false)
		{
			var valueChanged = !EqualityComparer<TValue>.Default.Equals(_value, value);

			// An unchanged, non-default assignment leaves the flag as it was.
			if (valueChanged || isDefault)
			{
				_isDefaultAndUnedited = isDefault;
			}
			
			if (valueChanged)
			{
				_value = value;
				OnValueChanged(context);
			}
			else if (isDefault)
			{
				// Even when a default load does not change the value, completeness is
				// recalculated. Example: loading the default 0 into an int field that already
				// holds 0.
				RecalculateCompleteness(context);
			}
		}

		protected virtual bool TryParse(string text, out TValue result)
		{
			result = default(TValue);
			return false;
		}

		protected virtual TValue CanonicalizeValue(TValue value) => value;

		protected override bool CalculateIsPopulated()
		{
			// For a value type, the type's default counts as unpopulated. For example, 0 in an int
			// field counts as empty.
			return !EqualityComparer<TValue>.Default.Equals(Value, default(TValue));
		}

		protected override CompletenessStage CalculateBlockedFor()
		{
			return InternalIssues.BlockedStages();
		}

		protected override bool CalculateIsDefault()
		{
			return EqualityComparer<TValue>.Default.Equals(Value, GetDefaultValue());
		}

		public override bool ContainsText(string textFilter)
		{
			return ToDisplayString()?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) ?? false;
		}

		public override void Activate(IFormUpdateContext context)
		{
			// The base class is activated before the calculation behaviour, and on Deactivate the
			// base class goes first again. On Dispose the behaviour is released before the base
			// class.
			base.Activate(context);
			_calculationBehaviour?.Activate(this, context);
		}

		public override void Deactivate(IFormUpdateContext context)
		{
			base.Deactivate(context);
			_calculationBehaviour?.Deactivate();
		}

		public override void Dispose()
		{
			_calculationBehaviour?.Dispose();
			base.Dispose();
		}
	}
}

/*
 * Whole-number field that keeps its value as a nullable double but accepts and stores only
 * integers. Loading reads an integer at the binding path, typed text goes through int.TryParse,
 * and programmatic values given as doubles are rounded first. Saving converts back to a 64-bit
 * integer. The field type spec supplies the default and an optional unit. The unit changes only
 * the display string, never the edit text or the stored number.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Units;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public class IntegerField :
    BaseSimpleBoundPrimitiveField<double?, IIntegerFieldTypeSpec, ISimplePrimitiveBinding>,
    IIntegerField
  {
    public IntegerField(
      IFieldContext context,
      IIntegerFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<IntegerField>(), context, fieldConfig, DataType.Number)
    {
    }
    
    /// <summary>
    /// Null means a plain number with no unit formatting.
    /// </summary>
    public IntegerFieldTypeUnit? Unit => FieldTypeSpec.Unit;

    /// <summary>
    /// Null when the spec has no default; otherwise the spec's value, held as a double.
    /// </summary>
    protected override double? GetDefaultValue()
    {
      var defaultValue = FieldTypeSpec.Default;
      return defaultValue == null ? null : defaultValue.Value;
    }
    
    protected override double? GetLoadedValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      // A null from LoadInteger stays null; any other result is widened to double.
      var value = LoadInteger(root, binding.FieldPath);
      return value == null ? null : value.Value;
    }

    protected override string GetUnrepresentableValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      return LoadString(root, binding.FieldPath);
    }

    public override string GetParseFailedValidationMessage()
    {
      return Resources.DataModel_InvalidInteger;
    }

    protected override bool TryParse(string text, out double? value)
    {
      // Only text that int.TryParse accepts passes. For example, "12.5" or a number beyond Int32
      // range fails and produces the invalid-integer message.
      if (int.TryParse(text, out var intValue))
      {
        value = intValue;
        return true;
      }
      value = default;
      return false;
    }
    
    protected override string ToEditString(double? value)
    {
      // Edit text is the bare number without unit, formatted with the current culture; for
      // example, 70 gives "70".
      return value == null ? null : value.Value.ToString();
    }
    
    protected override string ToDisplayString(double? value)
    {
      // A null value displays as an empty string rather than null.
      if (value == null)
        return string.Empty; 
      
      // The number is wrapped in a unit-aware type and formatted by it. For example, with Inches a
      // value of 70 is shown in feet and inches, and Kilograms formats it as a mass.
      switch (Unit)
      {
        case IntegerFieldTypeUnit.Inches:
          return new Length(value.Value, Length.UnitType.Inches).ToStringFeetAndInches();
        
        case IntegerFieldTypeUnit.Meters:
          return new Length(value.Value, Length.UnitType.Meters).ToStringMeters();
        
        case IntegerFieldTypeUnit.Pounds:
          return new Mass(value.Value, Mass.UnitType.Pounds).ToStringPounds();
        
        case IntegerFieldTypeUnit.Kilograms:
          return new Mass(value.Value, Mass.UnitType.Kilograms).ToStringKilograms();
        
        case IntegerFieldTypeUnit.MilesPerHour:
          return new Speed(value.Value, Speed.UnitType.MilesPerHour).ToStringMph();
        
        case IntegerFieldTypeUnit.KilometersPerHour:
          return new Speed(value.Value, Speed.UnitType.KilometersPerHour).ToStringKph();
        
        case null:
          // With no unit, the number is printed as is.
          return value.ToString();
        
        default:
          // A unit value not handled above throws instead of falling back to the plain number.
          throw new ArgumentOutOfRangeException();
      }
    }

    protected override void SaveValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      // for FormProcessor needs... don't need to save null since it's default behavior for BaseSimpleBoundPrimitiveField::SaveValue
      if (Value != null)
      {
        // Convert.ToInt64 on a double rounds to the nearest integer, with halves going to the even
        // neighbour, rather than truncating. Values that are already whole pass through unchanged.
        var integerValue = Convert.ToInt64(Value);
        SaveInteger(root, binding.FieldPath, integerValue);
      }
    }

    protected override bool SetValueUnsafe(object value, IFormUpdateContext context)
    {
      // convert double to int; decimal values are not supported
      // we want to round if:
      // - meters are entered because feet/inches are the storage format
      // - kg are entered because lb are the storage format
      // values for bac testing will still be in min, the changes are for vital signs fields
      switch (value)
      {
        case double d:
          // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4
          // before the base stores the value.
          return base.SetValueUnsafe( Math.Round(d), context);
        case int intValue:
          // Ints are widened so the base receives a double for both numeric input types.
          return base.SetValueUnsafe( (double)intValue, context); 
        default:
          // Any other type, including null, goes to the base untouched.
          return base.SetValueUnsafe(value, context);
      }
    }
  }
}

/*
 * Implements a numeric field that stores a double at one JSON path and can carry a unit for
 * display. The base class calls these overrides to get the default from the type spec, load and
 * save the number, parse typed text, give an edit string and give a display string. Display text
 * is formatted by unit through the Length, Mass and Speed helpers; without a unit the plain number
 * is shown.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Units;
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class RealField(
    IFieldContext context,
    IRealFieldConfig fieldConfig) : 
    BaseSimpleBoundPrimitiveField<double?, IRealFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<RealField>(), context, fieldConfig, DataType.Number),
    IRealField
{

    /// <summary>
    /// Read from the type spec on each access; the same value picks the display formatter below.
    /// </summary>
    public RealFieldTypeUnit? Unit => FieldTypeSpec.Unit;
        
    protected override double? GetDefaultValue()
    {
        return FieldTypeSpec.Default;
    }

    protected override double? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadReal(root, binding.FieldPath);
    }

    /// <summary>
    /// Reads the bound path as plain text rather than as a number, so a stored value that is not
    /// numeric can still be returned as a string.
    /// </summary>
    protected override string? GetUnrepresentableValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadString(root, binding.FieldPath);
    }

    public override string GetParseFailedValidationMessage()
    {
        return Resources.DataModel_InvalidReal;
    }

    /// <summary>
    /// Uses double.TryParse with the current culture, so "1,5" and "1.5" may parse differently by
    /// locale; on failure value is null and false is returned so the base can report
    /// GetParseFailedValidationMessage.
    /// </summary>
    protected override bool TryParse(string text, out double? value)
    {
        if (double.TryParse(text, out double v))
        {
            value = v;
            return true;
        }
        value = null;
        return false;
    }
        
    /// <summary>
    /// Returns null rather than an empty string when there is no value; otherwise the number's
    /// ToString in the current culture, which TryParse above reads back.
    /// </summary>
    protected override string? ToEditString(double? value)
    {
        if (!value.HasValue)
        {
            return null;
        }
        return value.Value.ToString();
    }
        
    protected override string ToDisplayString(double? value)
    {
        if (!value.HasValue)
        {
            return string.Empty;
        }
        // The stored number is taken to be in the configured unit, so no conversion happens before
        // formatting.
        RealFieldTypeUnit? unit = FieldTypeSpec.Unit;
        if (unit.HasValue)
        {
            switch (unit)
            {
                case RealFieldTypeUnit.Inches:
                    // A stored 30 becomes a length of 30 inches handed to the feet-and-inches
                    // formatter.
                    Length feet = new(value.Value, Length.UnitType.Inches);
                    return feet.ToStringFeetAndInches();
                case RealFieldTypeUnit.Meters:
                    Length metre = new(value.Value, Length.UnitType.Meters);
                    return metre.ToStringMeters();
                case RealFieldTypeUnit.Pounds:
                    Mass pound = new(value.Value, Mass.UnitType.Pounds);
                    return pound.ToStringPounds();
                case RealFieldTypeUnit.Kilograms:
                    Mass kilogram = new(value.Value, Mass.UnitType.Kilograms);
                    return kilogram.ToStringKilograms();
                case RealFieldTypeUnit.MilesPerHour:
                    Speed mph = new(value.Value, Speed.UnitType.MilesPerHour);
                    return mph.ToStringMph();
                case RealFieldTypeUnit.KilometersPerHour:
                    Speed kph = new(value.Value, Speed.UnitType.KilometersPerHour);
                    return kph.ToStringKph();
                default:
                    // Any unit value not listed above throws instead of falling back to the plain
                    // number.
                    throw new ArgumentOutOfRangeException();
            }
        }
        // Reached only with no unit; the value is non-null here, so the null-forgiving operator
        // holds.
        return value.ToString()!;
    }

    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        SaveReal(root, binding.FieldPath, Value);
    }
}

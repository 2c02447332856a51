/*
 * Real-number field with a nullable double value and an optional unit; IIntegerField uses the same
 * double type.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Real field.
/// </summary>
public interface IRealField : IPrimitiveField<double?>,
    ISimpleValueSource<double?>
{
	RealFieldTypeUnit? Unit { get; }
}

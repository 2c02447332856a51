using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Integer field.
/// </summary>
public interface IIntegerField : IPrimitiveField<double?>,
    ISimpleValueSource<double?>
{
	/// <summary>
	/// Get the unit property for this field
	/// </summary>
	IntegerFieldTypeUnit? Unit { get; }
}

using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds an Integer value.
/// </summary>
public interface IIntegerField : IPrimitiveField<double?>
{
    IntegerFieldTypeUnit? Unit { get; }
}

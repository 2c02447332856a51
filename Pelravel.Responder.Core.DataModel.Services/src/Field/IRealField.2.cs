using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a Real value.
/// </summary>
public interface IRealField : IPrimitiveField<double?>
{
    RealFieldTypeUnit? Unit { get; }
}

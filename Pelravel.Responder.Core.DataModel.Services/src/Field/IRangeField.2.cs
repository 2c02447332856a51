using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a range value.
/// </summary>
public interface IRangeField : IPrimitiveField<IRangeValue>
{
    bool IsRange { get; }
}

using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a Boolean value.
/// </summary>
public interface IBooleanField : IPrimitiveField<bool?>
{
    IDynamicLabel TrueLabel { get; }

    IDynamicLabel FalseLabel { get; }
}

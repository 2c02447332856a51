using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds a Signature value.
/// </summary>
public interface ISignatureField : IPrimitiveField<SignatureValue?>
{
    IDynamicLabel PromptLabel { get; }
}

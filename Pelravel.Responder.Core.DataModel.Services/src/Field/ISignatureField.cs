/*
 * Signature field with a nullable SignatureValue and an optional prompt label.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface ISignatureField : IPrimitiveField<SignatureValue?>,
    ISimpleValueSource<SignatureValue?>
{
	IDynamicLabel? PromptLabel { get; }
}

/*
 * Disposable holder of a form's validation behaviour and serial number source.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IFormBehaviours : IDisposable
{
    FormValidationBehaviour ValidationBehaviour { get; }

    ISerialNumberSource SerialNumberSource { get; }
}

/*
 * Groups the form-wide validation behaviour and serial number source, released together through
 * Dispose.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public interface IFormBehaviours : IDisposable
    {
        FormValidationBehaviour ValidationBehaviour { get; }

        ISerialNumberSource SerialNumberSource { get; }
    }
}

/*
 * Groups form-level behaviours: a validation behaviour and a serial number source.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour 
{
    public class FormBehaviours : IFormBehaviours
    {
        public FormValidationBehaviour ValidationBehaviour { get; set; }
        public ISerialNumberSource SerialNumberSource { get; set; }

        /// <summary>
        /// Only the validation behaviour is disposed, and only when set. The serial number source
        /// is not disposed here.
        /// </summary>
        public void Dispose()
        {
            ValidationBehaviour?.Dispose();
        }
    }
}

/*
 * Holds form-level behaviours assigned after construction; disposing it disposes the validation
 * behaviour when one is set.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    public class FormBehaviours : IFormBehaviours
    {
        public FormValidationBehaviour? ValidationBehaviour { get; set; }
        public ISerialNumberSource? SerialNumberSource { get; set; }

        public void Dispose()
        {
            ValidationBehaviour?.Dispose();
        }
    }
}

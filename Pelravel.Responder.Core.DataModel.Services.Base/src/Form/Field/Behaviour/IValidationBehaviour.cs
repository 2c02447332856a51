using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    /// <summary>
    /// Represents a behaviour that influences the validity of a field.
    /// </summary>
    public interface IValidationBehaviour : IBehaviour<IInternalField>
    {
        /// <summary>
        /// Provides <see cref="IAttachedValidation"/> objects to this object (a <see cref="IValidationBehaviour"/>).
        /// </summary>
        IValidationAttachable ValidationAttachable { get; }
    }
}

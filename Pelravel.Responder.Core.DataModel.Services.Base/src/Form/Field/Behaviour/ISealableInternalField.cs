using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    /// <summary>
    /// Field that may be sealed.
    /// </summary>
    public interface ISealableInternalField : IInternalField, IIsSealable
    {
        /// <summary>
        /// Event raised during an update operation when the field is sealed or unsealed.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalIsSealedChanged;
    }
}

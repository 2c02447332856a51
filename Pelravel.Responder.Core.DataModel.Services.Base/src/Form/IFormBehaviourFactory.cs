/*
 * Builds all the behaviours of a form from its FormSpec in one call.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form;

public interface IFormBehaviourFactory
{
    IFormBehaviours CreateBehaviours(FormSpec formSpec);
}

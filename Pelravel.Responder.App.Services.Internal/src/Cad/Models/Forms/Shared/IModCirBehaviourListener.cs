/*
 * Callback interface whose single method receives a form update context when ModCir values change.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;

public interface IModCirBehaviourListener
{
    void OnModCirValuesChanged(IFormUpdateContext context);
}

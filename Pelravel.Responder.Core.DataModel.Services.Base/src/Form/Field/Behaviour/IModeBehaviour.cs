/*
 * A behaviour that sets a field's intrinsic mode (StaticModeBehaviour, or one driven by conditions);
 * the field config holds one and the field activates it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface IModeBehaviour : IBehaviour<IInternalField>
{
}

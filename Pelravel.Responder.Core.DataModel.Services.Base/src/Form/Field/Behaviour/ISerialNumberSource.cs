/*
 * The form-wide source of the serial number pool name: the root node activates it with itself and
 * reads its Value when a serial number is drawn.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface ISerialNumberSource : IBehaviour<IInternalRootNode>, IValueSource<string?>
{
}

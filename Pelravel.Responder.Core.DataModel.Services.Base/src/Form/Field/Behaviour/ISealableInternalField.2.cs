/*
 * A sealable internal field that redeclares the sealed-state event with new so that it is typed by
 * IFormUpdateContext; IInternalCompositeField builds on this.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public interface ISealableInternalField: IInternalField, IIsSealable
{
    new event InternalUpdateEvent<IFormUpdateContext> InternalIsSealedChanged;
}

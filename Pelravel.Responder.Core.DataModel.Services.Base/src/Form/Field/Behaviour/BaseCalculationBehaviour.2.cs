/*
 * Empty calculation behaviour base that fixes the node type to IInternalPrimitiveField.
 */
using Pelravel.Responder.Core.DataModel.Services.Forms.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

public class BaseCalculationBehaviour : BaseBehaviour<IInternalPrimitiveField>, ICalculationBehaviour
{
}

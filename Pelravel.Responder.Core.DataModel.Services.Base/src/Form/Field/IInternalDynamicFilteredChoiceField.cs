/*
 * Internal choice field whose codes are filtered dynamically, combining the public filtered choice
 * field with the internal code field contract.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Codes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalDynamicFilteredChoiceField: IDynamicFilteredChoiceField, IInternalCodeField
{
    /// <summary>
    /// Carries the IFormUpdateContext of the update that changed the filtered codes, so listeners
    /// can react within that same update.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext> InternalFilteredCodesChanged;
}

/*
 * Shared ModCir state across forms: the choice field, its available codes, the field mode and the
 * current code, plus listener registration. RegisterListener needs an update context, but
 * UnRegisterListener takes only the listener.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;

public interface IModCircSharedBehaviourInternal
{
    IInternalChoiceField ModCirField { get; }

    IEnumerable<Code> Codes { get; }

    FieldMode FieldMode { get; }

    Code Value { get; }

    void RegisterListener(IModCirBehaviourListener listener, IFormUpdateContext context);

    void UnRegisterListener(IModCirBehaviourListener listener);
}

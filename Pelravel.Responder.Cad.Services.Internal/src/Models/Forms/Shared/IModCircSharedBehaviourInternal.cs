/*
 * Shared modifying-circumstance behaviour for forms: its choice field, the available codes, its
 * field mode and current value, and listener registration.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;

/// <summary>
/// Implemented by forms that want OnModCirValuesChanged calls carrying the form update context.
/// </summary>
public interface IModCirBehaviourListener
{
    void OnModCirValuesChanged(IFormUpdateContext context);
}

public interface IModCircSharedBehaviourInternal
{
    IInternalChoiceField ModCirField { get; }

    IEnumerable<Code> Codes { get; }

    FieldMode FieldMode { get; }

    /// <summary>
    /// Nullable, since the field may hold no code.
    /// </summary>
    Code? Value { get; }

    /// <summary>
    /// Registration needs a form update context, but unregistering needs only the listener.
    /// </summary>
    void RegisterListener(IModCirBehaviourListener listener, IFormUpdateContext context);

    void UnRegisterListener(IModCirBehaviourListener listener);
}

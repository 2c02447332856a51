/*
 * A boolean condition with a context-typed change event, activated and deactivated without
 * arguments, unlike IBehaviour.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public interface ICondition
{
    event InternalUpdateEvent<IFormUpdateContext> ValueChanged;

    bool Value { get; }

    void Activate();
    void Deactivate();
}

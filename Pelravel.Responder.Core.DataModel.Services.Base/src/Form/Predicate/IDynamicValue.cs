/*
 * A behaviour on any node that yields the first matching result of type TResult, alongside a
 * DefaultValue and a first-match change event.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

public interface IDynamicValue<TResult> : IBehaviour<INode>
{
    event InternalUpdateEvent<IFormUpdateContext>? FirstMatchChanged;

    TResult DefaultValue { get; }

    bool HasMatch();

    /// <summary>
    /// The out parameter keeps TResult invariant, unlike in IDynamicValues.
    /// </summary>
    bool TryGetFirstMatch(out TResult result);

    TResult GetFirstMatchOrDefault();
}

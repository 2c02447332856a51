/*
 * A behaviour on any node that yields all matching results, with a context-typed event for changes
 * to the matches.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Predicate;

/// <summary>
/// Covariant, so an IDynamicValues&lt;string&gt; can serve as an IDynamicValues&lt;object&gt;.
/// </summary>
public interface IDynamicValues<out TResult> : IBehaviour<INode>
{
    event InternalUpdateEvent<IFormUpdateContext>? MatchesChanged;

    IEnumerable<TResult> GetAllMatches();
}

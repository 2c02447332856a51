/*
 * A listener over the parsed expression tree that builds a value of type T and exposes it through
 * Result.
 */
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression;

public interface IBuildingListener<T> : IExpressionListener
{
    T Result { get; }
}

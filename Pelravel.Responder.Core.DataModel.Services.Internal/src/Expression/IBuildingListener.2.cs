/*
 * Parse tree listener that builds a value of type T, exposed through Result.
 */
using Antlr4.Runtime.Tree;
using Pelravel.Responder.Core.DataModel.Services.Internal.Antlr.Generated;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public interface IBuildingListener<out T> : IExpressionListener, IParseTreeListener
    {
        T Result { get; }
    }
}

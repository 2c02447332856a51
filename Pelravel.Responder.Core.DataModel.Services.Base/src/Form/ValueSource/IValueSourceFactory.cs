/*
 * Creates value sources from a constant, from literal text, or from an expression rooted at a
 * start node, with generic overloads for typed results.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Diagnostics.CodeAnalysis;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public interface IValueSourceFactory
{
    IValueSource<T> CreateConstantValueSource<T>(DataType dataType, T constantValue);

    IValueSource<T> CreateLiteralValueSource<T>(DataType dataType, string literalValue);

    /// <summary>
    /// Each expression overload takes either expression text or an IExpression, such as the one
    /// IExpressionFactory.ParseExpression returns.
    /// </summary>
    IValueSource CreateExpressionValueSource(INode startNode, string expression);
    IValueSource CreateExpressionValueSource(INode startNode, IExpression expression);

    IValueSource<T> CreateExpressionValueSource<T>(INode startNode, string expression);
    IValueSource<T> CreateExpressionValueSource<T>(INode startNode, IExpression expression);
}

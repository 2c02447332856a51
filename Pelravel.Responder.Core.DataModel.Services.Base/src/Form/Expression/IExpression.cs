/*
 * A parsed form expression: either a path to a node (IPathExpression) or a variable
 * (IVariableExpression), as IExpressionFactory.ParseExpression returns it.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IExpression
{
}

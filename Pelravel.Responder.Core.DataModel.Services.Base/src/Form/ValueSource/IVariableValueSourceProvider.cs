/*
 * Builds a value source for a variable expression from a start node, receiving the value source
 * factory as an argument.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

public interface IVariableValueSourceProvider
{
    IValueSource CreateVariableValueSource(INode startNode, IVariableExpression variableExpression, IValueSourceFactory factory);
}

/*
 * Finds a node relative to a start node by a string or a parsed Path; the result is
 * null-annotated, so a missing node must be handled.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IExpressionEvaluator
{
    INode? FindNode(INode startNode, string path); 
    INode? FindNode(INode startNode, Path path); 
}

using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IExpressionEvaluator
{
    INode? FindNode(INode startNode, string path);
    INode? FindNode(INode startNode, Path path);
}

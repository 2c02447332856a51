/*
 * An expression that refers to a Path, with its PathSuffix.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IPathExpression : IExpression
{
    Path Path { get; }
    PathSuffix PathSuffix { get; }
}

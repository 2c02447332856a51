/*
 * An expression that refers to a Path, together with a PathSuffix.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IPathExpression : IExpression
{
    public Path Path { get; }
    PathSuffix PathSuffix { get; }
}

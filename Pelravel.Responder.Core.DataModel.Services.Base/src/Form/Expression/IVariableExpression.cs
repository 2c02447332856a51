/*
 * An expression that refers to a variable by its name.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IVariableExpression : IExpression
{
    string VariableName { get; }
}

/*
 * Parses text into expressions, and into Path values through three parsers for different kinds of
 * path.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IExpressionFactory
{
    IExpression ParseExpression(string input);
    Path ParseFormTitlePath(string input);
    Path ParseDependsOnPath(string input);
    Path ParseGeneralPath(string input);
}

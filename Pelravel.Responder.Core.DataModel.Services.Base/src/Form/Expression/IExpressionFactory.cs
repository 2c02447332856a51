/*
 * Parses text into expressions or into paths, with a separate path parser for form titles, for
 * depends-on paths and for general use.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

public interface IExpressionFactory
{
    public IExpression ParseExpression(string input);
    public Path ParseFormTitlePath(string input);
    public Path ParseDependsOnPath(string input);
    public Path ParseGeneralPath(string input);
}

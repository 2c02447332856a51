/*
 * Web content made from one HTML string, which Initialize supplies.
 */
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Infrastructure.Platform.Printing.Content;

public interface ISimpleHtmlContent : IWebContent, IParameterized<string>
{
}

/*
 * Text search parameter, chosen when "kind" is "text"; it adds nothing.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

public class TextParameter : BaseParameter
{
}

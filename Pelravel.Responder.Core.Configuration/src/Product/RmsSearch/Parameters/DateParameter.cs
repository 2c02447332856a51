/*
 * Date search parameter, chosen when "kind" is "date"; it adds nothing.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

public class DateParameter : BaseParameter
{
}

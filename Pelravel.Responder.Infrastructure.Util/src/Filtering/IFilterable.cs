/*
 * Lets an item answer whether it matches a text filter.
 */
namespace Pelravel.Responder.Infrastructure.Util.Filtering
{
    public interface IFilterable
    {
        bool ContainsText(string textFilter);
    }
}

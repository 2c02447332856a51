/*
 * Marker subclass picked when "kind" is "date"; it adds no members.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties
{
    public class DateCadProperty : BaseCadProperty
    {
    }
}

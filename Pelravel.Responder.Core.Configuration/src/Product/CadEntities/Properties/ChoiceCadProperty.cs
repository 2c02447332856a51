/*
 * Marker subclass picked when "kind" is "choice"; it adds no members.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties
{
    public class ChoiceCadProperty : BaseCadProperty
    {
    }
}

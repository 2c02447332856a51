/*
 * Marker subclass picked when "kind" is "text"; it adds no members.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Product.CadEntities.Properties
{
    public class TextCadProperty : BaseCadProperty
    {
    }
}

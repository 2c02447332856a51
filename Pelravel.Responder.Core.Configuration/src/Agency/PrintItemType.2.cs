/*
 * Two kinds of print item: a template or a resource.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency;

public enum PrintItemType
{
    Template,
    Resource
}

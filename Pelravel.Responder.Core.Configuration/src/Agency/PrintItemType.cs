/*
 * Tells print templates apart from print resources, the two kinds of print item that each have
 * their own SpecFormats constant.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency
{
    public enum PrintItemType
    {
        Template,
        Resource
    }
}

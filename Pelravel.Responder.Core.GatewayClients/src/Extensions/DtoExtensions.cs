using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;
using System.Linq;

namespace Pelravel.Responder.Core.GatewayClients.Extensions;

public static class DtoExtensions
{
    public static string? GetJsonInheritanceTypeString(this object dto)
    {
        if (dto is null) return null;
        var type = dto.GetType();
        var match = type.GetCustomAttributes(typeof(JsonInheritanceAttribute), true)
                    .Cast<JsonInheritanceAttribute>()
                    .FirstOrDefault(x => type == x.Type);
        return match?.Key;
    }

    public static string GetSubjectFullName(this Subject subject)
    {
        var p = subject.Person;
        return TextUtil.ConcatenateWithSeparator(" ", p.FirstName, p.MiddleName, p.LastName, p.Suffix);
    }
}

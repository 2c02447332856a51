/*
 * Hashes a note body by serializing only its items to JSON, encoding the text as UTF-8 and
 * Base64-encoding the SHA-256 digest. Other note fields do not affect the hash.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class NoteDtoExtensions
{
    public static string GetBodyHash(this Note note)
    {
        var bodyText = JsonConvert.SerializeObject(note.Items);
        var bytes = Encoding.UTF8.GetBytes(bodyText);

        using var sha256 = SHA256.Create();
        return Convert.ToBase64String(sha256.ComputeHash(bytes));
    }
}

/*
 * Hashes a note's body by serialising its Items with Json.NET, encoding the JSON as UTF-8, taking
 * SHA-256 and returning the digest in Base64.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class NoteDtoExtensions
{
    /// <summary>
    /// Computes the body hash of the given note.
    /// </summary>
    public static string GetBodyHash(this Note note)
    {
        // Only Items is serialised, so other note fields do not affect the hash, and the JSON
        // settings decide whether two equal bodies hash alike.
        var noteItemsJson = JsonConvert.SerializeObject(note.Items);

        var noteItemsBytes = Encoding.UTF8.GetBytes(noteItemsJson);

        using var sha256 = SHA256.Create();
        var hashBytes = sha256.ComputeHash(noteItemsBytes);

        return Convert.ToBase64String(hashBytes);
    }
}

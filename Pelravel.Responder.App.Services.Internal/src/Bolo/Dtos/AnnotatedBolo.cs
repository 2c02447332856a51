/*
 * Holds one alert record together with its server metadata. It is either created empty and filled
 * through its setters, or built from an add response.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Dtos;

public class AnnotatedBolo
{
    public AnnotatedBolo() { }

    /// <summary>
    /// Copies the response's etag, id, optional deletion time and alert body into the matching
    /// properties.
    /// </summary>
    public AnnotatedBolo(AddBoloResponse addBoloResponse)
    {
        ETag = addBoloResponse.Etag;
        Id = addBoloResponse.Id;
        DeleteAfter = addBoloResponse.DeleteAfter;
        Dto = addBoloResponse.Bolo;
    }

    public string ETag { get; set; }

    public string Id { get; set; }

    public DateTimeOffset? DeleteAfter { get; set; }

    public BoloResponse Dto { get; set; }
}

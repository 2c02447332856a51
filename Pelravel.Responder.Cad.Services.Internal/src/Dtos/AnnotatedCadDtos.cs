/*
 * Wraps CAD and streaming DTOs with the ETag and received time that came with them, and gives each
 * wrapper a key or id read from the DTO. Subclasses fix the DTO type. They add parameterless
 * constructors for deserializers, constructors that set all three values, and some constructors
 * that take the ETag from the DTO itself. Key and Id are computed from Dto on each read and are
 * marked to be skipped by JSON serialization, so they are not written out.
 */
using Pelravel.Responder.Cad.Services.Internal.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Mapping.Converters.Json;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System;
using System.Text.Json.Serialization;

namespace Pelravel.Responder.Cad.Services.Internal.Dtos;

public class AnnotatedCadDto<TDto>
{
    public TDto Dto { get; set; }
    /// <summary>
    /// System.Text.Json reads and writes ETag through StringOrObjectConverter instead of its
    /// default string handling.
    /// </summary>
    [JsonConverter(typeof(StringOrObjectConverter))]
    public string ETag { get; set; }
    public DateTimeOffset? ReceivedTime { get; set; }
}

public class AnnotatedIncidentDetails : AnnotatedCadDto<SingleDispatchIncident>
{
    public AnnotatedIncidentDetails()
    {
    }

    public AnnotatedIncidentDetails(SingleDispatchIncident dto, string eTag, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = eTag;
        ReceivedTime = receivedTime;
    }

    /// <summary>
    /// This is Newtonsoft's JsonIgnore, so only Newtonsoft serialization skips Key; it is
    /// recomputed from Dto on every read.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public CadIncidentKey Key => Dto.GetIncidentKey();
}

public class AnnotatedIncidentSummary : AnnotatedCadDto<IncidentSummary>
{
    public AnnotatedIncidentSummary()
    {
    }

    public AnnotatedIncidentSummary(IncidentSummary dto, string eTag, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = eTag;
        ReceivedTime = receivedTime;
    }

    /// <summary>
    /// The ETag is taken from the DTO's _etag field, so no separate ETag argument is needed.
    /// </summary>
    public AnnotatedIncidentSummary(ETaggedIncidentSummary dto, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = dto._etag;
        ReceivedTime = receivedTime;
    }

    [Newtonsoft.Json.JsonIgnore]
    public CadIncidentKey Key => Dto.GetIncidentKey();
}

public class AnnotatedUnit : AnnotatedCadDto<EventResponseUnit>
{
    public AnnotatedUnit() { }

    /// <summary>
    /// The received time is taken from dto.Time instead of being passed in.
    /// </summary>
    public AnnotatedUnit(EventResponseUnit dto) : this(dto, dto.Time)
    { }

    public AnnotatedUnit(EventResponseUnit dto, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = dto.Etag;
        ReceivedTime = receivedTime;
    }

    /// <summary>
    /// Unlike the sibling wrappers, this uses System.Text.Json's JsonIgnore, so Newtonsoft
    /// serialization would still write Id.
    /// </summary>
    [JsonIgnore]
    public string Id
        => Dto.EntityId;
}

public class AnnotatedUnitDetails : AnnotatedCadDto<Unit>
{
    public AnnotatedUnitDetails()
    {
    }

    public AnnotatedUnitDetails(Unit dto, string eTag, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = eTag;
        ReceivedTime = receivedTime;
    }

    /// <summary>
    /// Requires Dto to be set; reading Id while Dto is null throws.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string Id => Dto.Key;
}

public class AnnotatedUnitSummary : AnnotatedCadDto<UnitSummary>
{
    public AnnotatedUnitSummary()
    {
    }

    public AnnotatedUnitSummary(UnitSummary dto, string eTag, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = eTag;
        ReceivedTime = receivedTime;
    }

    public AnnotatedUnitSummary(ETaggedUnitSummary dto, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        ETag = dto._etag;
        ReceivedTime = receivedTime;
    }

    /// <summary>
    /// Requires both Dto and its UnitHandle to be set; reading Id while either is null throws.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string Id => Dto.UnitHandle.Key;
}

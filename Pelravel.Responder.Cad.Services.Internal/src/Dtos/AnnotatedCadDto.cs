/*
 * Pairs a payload of any type with an optional entity tag string and an optional received
 * timestamp.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Dtos;

public class AnnotatedCadDto<T> : AnnotatedCadDto
{
    public T Dto { get; set; } = default!;
}

public class AnnotatedCadDto
{
    public string? ETag { get; set; }
    public DateTimeOffset? ReceivedTime { get; set; }
}

/*
 * Base for wrappers that pair a received record with its version tag and arrival time. The generic
 * subclass adds the record itself.
 */
using System;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedCadDto<T> : AnnotatedCadDto
    {
        public T? Dto { get; set; }
    }

    public class AnnotatedCadDto
    {
        public string? ETag { get; set; }
        public DateTimeOffset? ReceivedTime { get; set; }
    }
}

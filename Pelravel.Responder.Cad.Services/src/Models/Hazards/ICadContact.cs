/*
 * Read-only contact on a hazard record: a name plus optional insert and update timestamps.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadContact
{
    string? ContactName { get; }
    DateTimeOffset? InsertedTimestamp { get; }
    DateTimeOffset? UpdatedTimestamp { get; }
}

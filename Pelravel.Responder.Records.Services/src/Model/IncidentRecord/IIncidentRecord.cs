/*
 * A read-only view of an incident record for listing and search. It holds identifiers, nature,
 * location, officers and several optional timestamps, along with a text match and a read
 * permission flag. ValueChanged tells holders to read these properties again.
 */
using Pelravel.Responder.Records.Services.Query.Value;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.IncidentRecord;

public interface IIncidentRecord
{
    event EventHandler ValueChanged;

    string DocumentId { get; }
    string CaseNumber { get; }
    string IncidentNumber { get; }
    string Nature { get; }
    string PartitionType { get; } 
    string PrimaryOfficer { get; }
    string Location { get; }
    IReadOnlyCollection<string> RespondingOfficers { get; }
    DateTimeOffset? CreationTime { get; }
    DateTimeOffset? CfsDateTime { get; }
    DateTimeOffset? OccurredBeforeDate { get; }
    DateTimeOffset? OccurredAfterDate { get; }
    DateTimeOffset? AssignedDateTime { get; }

    bool ContainsText(string text);

    bool HasReadPermissions { get; }
}

/*
 * Display fields of an incident record: ids, nature, officers, location and nullable times. It
 * also has text matching and the read permission flag used to filter search results.
 */
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

public interface IIncidentRecord
{
    /// <summary>
    /// Carries no payload; listeners re-read the fields when it fires.
    /// </summary>
    event EventHandler ValueChanged;

    string DocumentId { get; }
    string CaseNumber { get; }
    string IncidentNumber { get; }
    string Nature { get; }
    string PrimaryOfficer { get; }
    string Location { get; }
    IReadOnlyCollection<string> RespondingOfficers { get; }
    DateTimeOffset? CreationTime { get; }
    DateTimeOffset? CfsDateTime { get; }
    DateTimeOffset? AssignedDateTime { get; }

    bool ContainsText(string text);

    /// <summary>
    /// Whether to show this in search results
    /// </summary>
    bool HasReadPermissions { get; }
}

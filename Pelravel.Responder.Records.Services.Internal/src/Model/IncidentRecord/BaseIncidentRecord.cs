/*
 * Base for incident records whose fields are set by derived types through protected setters. It
 * supplies the JSON path bindings for those fields, a case-insensitive text search across a fixed
 * set of display values, and equality keyed on the case number alone. ValueChanged is raised only
 * through OnFieldValueChanged, which derived types call with their own sender and arguments.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord;

public abstract class BaseIncidentRecord : IIncidentRecord
{ 
    public string DocumentId { get; protected set; }
        
    public const string CaseNumberFieldName = "caseNumber";
    public const string NatureFieldName = "nature";
    /// <summary>
    /// These are paths into the record's JSON document, each rooted at $.data. FieldBindings hands
    /// them out, so a new binding added here must also be yielded there.
    /// </summary>
    public const string CaseNumberBinding = "$.data.caseNumber";
    public const string IncidentNumberBinding = "$.data.cadIncidentNumber";
    public const string CfsDateTimeBinding = "$.data.cfsDateTime";
    public const string NatureBinding = "$.data.nature";
    public const string PartitionBinding = "$.data.securityPartition";
    public const string PrimaryOfficerBinding = "$.data.responsiblePersonnel";
    public const string RespondingOfficersBinding = "$.data.secondaryResponsiblePersonnel";
    public const string OccurredAfterDateBinding = "$.data.occurredAfterDateTime";
    public const string OccurredBeforeDateBinding = "$.data.occurredBeforeDateTime";
    public const string AddressBinding = "$.data.location.address.latitude";
    public const string AssignedDateTimeBinding = "$.data.assignedDateTime";

    public string CaseNumber { get; protected set; }
    public string IncidentNumber { get; protected set; }
    public string Nature { get; protected set; }
    public string PartitionType { get; protected set; }
    public string PrimaryOfficer { get; protected set; }
    public string Location { get; protected set; }

    public IReadOnlyCollection<string> RespondingOfficers { get; protected set; }

    public DateTimeOffset? CreationTime { get; protected set; }
    
    public DateTimeOffset? CfsDateTime { get; protected set; }
    public DateTimeOffset? OccurredBeforeDate { get; protected set; }
    public DateTimeOffset? OccurredAfterDate { get; protected set; }
    public DateTimeOffset? AssignedDateTime { get; protected set; }

    /// <summary>
    /// Yields the eleven binding paths in declaration order. The two FieldName constants are not
    /// among them.
    /// </summary>
    public IEnumerable<string> FieldBindings()
    {
        yield return CaseNumberBinding;
        yield return IncidentNumberBinding;
        yield return CfsDateTimeBinding;
        yield return NatureBinding;
        yield return PartitionBinding;
        yield return PrimaryOfficerBinding;
        yield return RespondingOfficersBinding;
        yield return OccurredAfterDateBinding;
        yield return OccurredBeforeDateBinding;
        yield return AddressBinding;
        yield return AssignedDateTimeBinding;
    }
    
    public event EventHandler ValueChanged;
    
    /// <summary>
    /// Forwards the sender supplied by the caller rather than this, so listeners see whatever
    /// object the derived type passes.
    /// </summary>
    protected virtual void OnFieldValueChanged(object sender, EventArgs e)
    {
        ValueChanged?.Invoke(sender, e);
    }
    
    /// <summary>
    /// Matches when any searched field contains text, ignoring case. The text must not be null,
    /// because it is lowercased before the scan.
    /// </summary>
    public bool ContainsText(string text)
    {
        return FieldsContainText(FieldTextValues(), text);
    }

    public virtual bool HasReadPermissions => true;

    /// <summary>
    /// Location, CfsDateTime and AssignedDateTime are not searched. Timestamps are matched through
    /// their display form, so a search has to match that formatting.
    /// </summary>
    private IEnumerable<string> FieldTextValues()
    {
        yield return CaseNumber;
        yield return IncidentNumber;
        yield return Nature;
        yield return PrimaryOfficer;
        foreach (var responding in RespondingOfficers.ToNonNull())
        {
            yield return responding;
        }
        yield return CreationTime.ToTimestampDisplayValue();
        yield return OccurredBeforeDate.ToTimestampDisplayValue();
        yield return OccurredAfterDate.ToTimestampDisplayValue();
        yield return PartitionType;
    }

    /// <summary>
    /// Both sides are lowercased, so searching "ab" matches a case number "CAB-12". Null or
    /// whitespace values are skipped, and Any stops at the first hit.
    /// </summary>
    private bool FieldsContainText(IEnumerable<string> fieldsText, string searchText)
    {
        var lowerSearchText = searchText.ToLower();

        return fieldsText.Any(x => !string.IsNullOrWhiteSpace(x) && x.ToLower().Contains(lowerSearchText));
    }

    /// <summary>
    /// Records are equal when their case numbers match, so two records that both lack a case number
    /// also compare equal.
    /// </summary>
    private bool Equals(BaseIncidentRecord other)
    {
        if (other == null)
        {
            return false;
        }
        return CaseNumber == other.CaseNumber;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as BaseIncidentRecord);
    }

    /// <summary>
    /// Hashes only CaseNumber, so equal records, which share a case number, get the same hash.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(CaseNumber);
}

/*
 * Holds the summary fields shared by incident records, the JSON-path bindings used to find those
 * fields in a form, case-insensitive text search over them, and identity by case number.
 * Subclasses fill the protected setters, and OnFieldValueChanged forwards to ValueChanged so an
 * override can refresh values before listeners are told.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;

using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using static Pelravel.Responder.Infrastructure.Util.Parsing.DateParsing;

public abstract class BaseIncidentRecord : IIncidentRecord
{
    public const string CaseNumberFieldName = "caseNumber";
    public const string NatureFieldName = "nature";

    public const string CaseNumberBinding = "$.data.caseNumber";
    public const string IncidentNumberBinding = "$.data.cadIncidentNumber";
    public const string CfsDateTimeBinding = "$.data.cfsDateTime";
    public const string NatureBinding = "$.data.nature";
    public const string PrimaryOfficerBinding = "$.data.responsiblePersonnel";
    public const string RespondingOfficersBinding = "$.data.respondingPersonnels";
    /// <summary>
    /// Location is read through this binding, which addresses the latitude value under the location
    /// address.
    /// </summary>
    public const string AddressBinding = "$.data.location.address.latitude";

    public const string AssignedDateTimeBinding = "$.data.assignedDateTime";

    public string DocumentId { get; protected set; }
    public string CaseNumber { get; protected set; }
    public string IncidentNumber { get; protected set; }
    public string Nature { get; protected set; }
    public string PrimaryOfficer { get; protected set; }
    public string Location { get; protected set; }

    public IReadOnlyCollection<string> RespondingOfficers { get; protected set; }

    public DateTimeOffset? CreationTime { get; protected set; }
    public DateTimeOffset? CfsDateTime { get; protected set; }
    
    public DateTimeOffset? AssignedDateTime { get; protected set; }
    
    public event EventHandler ValueChanged;

    /// <summary>
    /// FormIncidentRecord passes this list to its field visitor, so a binding left out here is
    /// never found or watched.
    /// </summary>
    public IEnumerable<String> FieldBindings()
    {
        yield return CaseNumberBinding;
        yield return IncidentNumberBinding;
        yield return CfsDateTimeBinding;
        yield return NatureBinding;
        yield return PrimaryOfficerBinding;
        yield return RespondingOfficersBinding;
        yield return AddressBinding;
        yield return AssignedDateTimeBinding;
    }

    protected virtual void OnFieldValueChanged(Object sender, EventArgs e)
    {
        ValueChanged?.Invoke(sender, e);
    }


    public Boolean ContainsText(String text)
    {
        return FieldsContainText(FieldTextValues(), text);
    }

    public virtual Boolean HasReadPermissions => true;

    /// <summary>
    /// Responding officers are searched one by one, and the creation time is matched by its display
    /// text.
    /// </summary>
    private IEnumerable<String?> FieldTextValues()
    {
        yield return CaseNumber;
        yield return IncidentNumber;
        yield return Nature;
        yield return PrimaryOfficer;
        foreach (var respondingOfficer in RespondingOfficers.ToNonNull())
        {
            yield return respondingOfficer;
        }
        yield return CreationTime.ToTimestampDisplayValue();
    }

    private Boolean FieldsContainText(IEnumerable<String?> fieldsText, String searchText)
    {
        // Both sides are lowered, so searching "ab" matches a case number "CAB-12"; null or blank
        // fields are skipped.
        var lowerSearchText = searchText.ToLower();
        return fieldsText.Any(x => !String.IsNullOrWhiteSpace(x) && x.ToLower().Contains(lowerSearchText));
    }

    /// <summary>
    /// Records are equal when their case numbers match, so two records of the same case compare
    /// equal; GetHashCode hashes the same value to keep the two consistent.
    /// </summary>
    private Boolean Equals(BaseIncidentRecord? other)
    {
        if (other == null)
            return false;


        return CaseNumber == other.CaseNumber;
    }

    public override Boolean Equals(Object? obj)
    {
        return Equals(obj as BaseIncidentRecord);
    }

    public override Int32 GetHashCode()
    {
        return HashCode.Combine(CaseNumber);
    }
}

/*
 * Holds one immutable dispatch personnel record, built either from a personnel code table entry by
 * reading named attributes or from a streaming feed handle. Both factories go through one private
 * constructor that derives the display name. Equality compares only key, alias and names.
 */
using System;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadPersonnel : ICadPersonnel, IEquatable<CadPersonnel>
{
    /// <summary>
    /// Attribute names that FromPersonnelCode looks up case-insensitively on a code table entry.
    /// </summary>
    public const string KeyAttribute = "cadUserKey";
    public const string AliasAttribute = "cadUserAlias";
    public const string FirstNameAttribute = "firstName";
    public const string LastNameAttribute = "lastName";
    public const string PhoneNumberAttribute = "phoneNumber";

    private CadPersonnel(string key, string alias, string firstName, string lastName, string phoneNumber)
    {
        Key = key;
        Alias = alias;
        FirstName = firstName;
        LastName = lastName;
        PhoneNumber = phoneNumber;
        // Falls back to Alias only when both names are null, empty or whitespace; a first name of
        // Ana with a blank last name still goes through the joined form.
        DisplayName = string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(LastName)
                ? Alias
                : TextUtil.ConcatenateWithSeparator(" ", FirstName, LastName);
    }

    public string Key { get; }
    public string Alias { get; }
    public string FirstName { get; }
    public string LastName { get; }
    public string DisplayName { get; }
    public string PhoneNumber { get; }

    public static CadPersonnel FromPersonnelCode(Code code)
    {
        string key = code.GetAttributeValueCaseInsensitive(KeyAttribute);
        string alias = code.GetAttributeValueCaseInsensitive(AliasAttribute);
        string? firstName = code.GetAttributeValueCaseInsensitive(FirstNameAttribute);
        string? lastName = code.GetAttributeValueCaseInsensitive(LastNameAttribute);
        string? phoneNumber = code.GetAttributeValueCaseInsensitive(PhoneNumberAttribute);

        return new CadPersonnel(key, alias, firstName, lastName, phoneNumber);
    }

    public static CadPersonnel FromHandle(PersonnelHandle_2 handle)
    {
        // A feed handle supplies no phone number here, so PhoneNumber is always empty for records
        // built this way.
        return new CadPersonnel(handle.Key, handle.Alias, handle.FirstName, handle.LastName, string.Empty);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact same runtime type, so an instance of a derived type never equals a
        // base instance.
        if (obj.GetType() != GetType()) return false;
        return Equals((CadPersonnel)obj);
    }

    public bool Equals(CadPersonnel? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        // PhoneNumber is left out, so a code table record and a handle record with the same key,
        // alias and names compare equal even though the handle one has an empty phone number;
        // DisplayName follows from the compared fields.
        return Key == other.Key
               && Alias == other.Alias
               && FirstName == other.FirstName
               && LastName == other.LastName;
    }

    public override int GetHashCode()
    {
        // Hashes the same four fields Equals compares, so equal records always produce equal hash
        // codes.
        return HashCode.Combine(Key, Alias, FirstName, LastName);
    }
}

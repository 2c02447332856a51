/*
 * Builds a personnel identity either from the named attributes of a configuration code table entry
 * or from a streaming gateway handle. It gives the identity value equality over key, alias, first
 * name and last name.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using Core.Configuration.Models.Shared.CodeTable;
using Core.GatewayClients.Generated.Streaming;
using Infrastructure.Util.Text;
using Cad.Services.Models.Incident;

public class CadPersonnel : ICadPersonnel, IEquatable<CadPersonnel>
{
    public const string KeyAttribute = "cadUserKey";
    public const string AliasAttribute = "cadUserAlias";
    public const string FirstNameAttribute = "firstName";
    public const string LastNameAttribute = "lastName";

    private CadPersonnel(string? key, string? alias, string? firstName, string? lastName)
    {
        Key = key;
        Alias = alias;
        FirstName = firstName;
        LastName = lastName;
        // When both names are null, empty or whitespace, the alias is shown; for example,
        // FirstName " " with LastName null gives Alias. Otherwise both names go to
        // TextUtil.ConcatenateWithSeparator with a single-space separator.
        DisplayName = string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(LastName)
            ? Alias
            : TextUtil.ConcatenateWithSeparator(" ", FirstName, LastName);
    }

    public string? Key { get; }

    public string? Alias { get; }

    public string? FirstName { get; }

    public string? LastName { get; }

    public string? DisplayName { get; }

    public static CadPersonnel FromPersonnelCode(Code code)
    {
        // Attribute names are matched case-insensitively, so an attribute stored as "CadUserKey"
        // still fills Key.
        string? key       = code.GetAttributeValueCaseInsensitive(KeyAttribute);
        string? alias     = code.GetAttributeValueCaseInsensitive(AliasAttribute);
        string? firstName = code.GetAttributeValueCaseInsensitive(FirstNameAttribute);
        string? lastName  = code.GetAttributeValueCaseInsensitive(LastNameAttribute);

        return new(key, alias, firstName, lastName);
    }

    public static CadPersonnel FromHandle(PersonnelHandle_2 handle)
    {
        return new(
            handle.Key,
            handle.Alias,
            handle.FirstName,
            handle.LastName);
    }

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // Requires an exact runtime type match, so an instance of a derived type never equals a
        // plain CadPersonnel here.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((CadPersonnel)obj);
    }

    public bool Equals(CadPersonnel? other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }


        // DisplayName is left out because it is derived from the compared fields; string == is
        // ordinal and case-sensitive, so "Ann" and "ann" differ.
        return Key == other.Key
               && Alias == other.Alias
               && FirstName == other.FirstName
               && LastName == other.LastName;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Key, Alias, FirstName, LastName);
    }
}

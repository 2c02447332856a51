/*
 * Immutable identity of one person, built either from the named attributes of a personnel code
 * table entry or from a streaming personnel handle. Equality and hashing cover key, alias, first
 * name and last name, so two instances are equal only when all four match.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Text;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadPersonnel : ICadPersonnel, IEquatable <CadPersonnel>
{
	/// <summary>
	/// Attribute names that FromPersonnelCode reads from a code entry.
	/// </summary>
	public const string KeyAttribute       = "cadUserKey";
	public const string AliasAttribute     = "cadUserAlias";
	public const string FirstNameAttribute = "firstName";
	public const string LastNameAttribute  = "lastName";


	private CadPersonnel (string key, string alias, string firstName, string lastName)
	{
		Key = key;
		Alias = alias;
		FirstName = firstName;
		LastName = lastName;
		// Alias is used only when first and last name are both null, empty or whitespace; if
		// either one has text, the two are joined with a space separator instead.
		DisplayName = string.IsNullOrWhiteSpace (FirstName) && string.IsNullOrWhiteSpace (LastName) ? Alias : TextUtil.ConcatenateWithSeparator (" ", FirstName, LastName);
	}


	public string Key { get; }


	public string Alias { get; }


	public string FirstName { get; }


	public string LastName { get; }


	public string DisplayName { get; }


	public static CadPersonnel FromPersonnelCode (Code code)
	{
		var key       = code.GetAttributeValueCaseInsensitive(KeyAttribute);
		var alias     = code.GetAttributeValueCaseInsensitive(AliasAttribute);
		var firstName = code.GetAttributeValueCaseInsensitive(FirstNameAttribute);
		var lastName  = code.GetAttributeValueCaseInsensitive(LastNameAttribute);

		return new CadPersonnel(key, alias, firstName, lastName);
	}


	public static CadPersonnel FromHandle (PersonnelHandle_2 handle)
	{
		return new CadPersonnel(handle.Key, handle.Alias, handle.FirstName, handle.LastName);
	}


	// Overrides

	public override bool Equals (object obj)
	{
		if (obj == null)
		{
			return false;
		}

		if (ReferenceEquals (this, obj))
		{
			return true;
		}

		// The exact runtime type must match, so an instance of a derived type never equals a plain
		// CadPersonnel.
		if (obj.GetType () != GetType ())
		{
			return false;
		}

		return Equals ((CadPersonnel) obj);
	}


	// IEquatable

	public bool Equals (CadPersonnel other)
	{
		if (other == null)
		{
			return false;
		}

		if (ReferenceEquals (this, other))
		{
			return true;
		}

		// ReSharper disable once ConvertIfStatementToReturnStatement
		if (Key != other.Key)
		{
			return false;
		}

		// The string == comparisons are ordinal and case-sensitive: key "k1" with alias "a"
		// differs from key "k1" with alias "A".
		if (Alias != other.Alias)
		{
			return false;
		}
		
		if (FirstName != other.FirstName)
		{
			return false;
		}
		
		return LastName == other.LastName;
	}


	public override int GetHashCode ()
	{
		// Hashes the same four fields that Equals compares, so equal instances always get equal
		// hash codes.
		return HashCode.Combine (Key, Alias, FirstName, LastName);
	}
}

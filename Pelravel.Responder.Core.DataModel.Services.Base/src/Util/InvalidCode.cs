/*
 * A Code that keeps the string it was built from as its Description and compares by that text
 * alone.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Util;

public class InvalidCode : Code
{
    public InvalidCode(string value)
    {
        Description = value;
    }

    public string InvalidValue => Description;

    private bool Equals(InvalidCode other)
    {
        return InvalidValue == other.InvalidValue;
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

        // The exact-type check means an instance of a subclass never equals an InvalidCode, even
        // when their text matches.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((InvalidCode)obj);
    }

    public override int GetHashCode()
    {
        // A null Description hashes to 0, which agrees with Equals treating two null values as
        // equal.
        return InvalidValue?.GetHashCode() ?? 0;
    }
}

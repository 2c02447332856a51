/*
 * A single read-permission path that grants itself and everything beneath it, matched
 * case-insensitively on '/' boundaries.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class AmsPermission
{
    private const char Separator = '/';
    
    private AmsPermission(string path)
    {
        Path = path;
    }
    
    public string Path { get; }

    public static AmsPermission Create(string path)
    {
        return new AmsPermission(path);
    }

    public bool HasPermissions(IReadOnlyCollection<string>? paths)
    {
        // A null path list counts as permitted; an empty list is not, because Any finds nothing.
        return paths is null || paths.Any(HasPermissions);
    }

    public bool HasPermissions(string path)
    {
        return HasPermissions(Create(path));
    }

    public bool HasPermissions(AmsPermission permission)
    {
        return FirstIsSameOrAncestorOfSecond(Path, permission.Path);
    }
    
    /// <summary>
    /// Trailing separators are stripped from the granted path, then the requested path must start
    /// with it and either end there or continue with '/'. Example: grant "/a/b/" becomes "/a/b";
    /// "/A/b/c" matches, "/a/b" matches, "/a/bc" fails because index 4 is 'c'. An empty path on
    /// either side never matches.
    /// </summary>
    private bool FirstIsSameOrAncestorOfSecond(string? firstPath, string? secondPath, StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase)
    {
        if (String.IsNullOrEmpty(firstPath)
            || String.IsNullOrEmpty(secondPath))
        {
            return false;
        }
        
        int firstLength = firstPath.Length;
        int secondLength = secondPath.Length;
        
        if (firstPath[firstLength - 1] == Separator)
        {
            // A lone "/" grants every non-empty path.
            return firstLength == 1 // The path was '/'
                   || FirstIsSameOrAncestorOfSecond(firstPath.Substring(0, firstLength - 1), secondPath, comparisonType);
        }
        
        return secondPath.StartsWith(firstPath, comparisonType)
               && (firstLength == secondLength || secondPath[firstLength] == Separator);
    }

    public override string ToString()
    {
        return Path;
    }
}

/*
 * Checks path-based permissions: a granted path covers a requested path when it equals it or is an
 * ancestor of it, whole segment by segment, ignoring case.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions
{
    public class AmsPermission
    {
        private AmsPermission(string path)
        {
            Path = path;
        }

        private const char Separator = '/';

        public string Path { get; }

        public static AmsPermission Create(string path)
        {
            return new AmsPermission(path);
        }

        /// <summary>
        /// A null collection counts as permitted; otherwise at least one path must be covered, so
        /// an empty collection gives false.
        /// </summary>
        public bool HasPermissions(IReadOnlyCollection<string> paths)
        {
            return paths == null || paths.Any(HasPermissions);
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
        /// Ancestry is judged by whole segments. "a/b" covers "A/B" and "a/b/c" but not "a/bc",
        /// because the character right after the prefix must be the separator. An empty path on
        /// either side gives false.
        /// </summary>
        private bool FirstIsSameOrAncestorOfSecond(string firstPath, string secondPath,
            StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase)
        {
            if (string.IsNullOrEmpty(firstPath) || string.IsNullOrEmpty(secondPath))
            {
                return false;
            }

            int firstLength = firstPath.Length;
            int secondLength = secondPath.Length;

            // The path may have a trailing delimiter
            // In that case, remove it and re-check
            if (firstPath[firstLength - 1] == Separator)
            {
                // A path of only "/" covers every non-empty path. "a/b/" is stripped to "a/b" and
                // checked again.
                return firstLength == 1 ||
                       FirstIsSameOrAncestorOfSecond(firstPath.Substring(0, firstLength - 1), secondPath, comparisonType);
            }

            return secondPath.StartsWith(firstPath, comparisonType) &&
                   (firstLength == secondLength || secondPath[firstLength] == Separator);
        }

        public override string ToString()
        {
            return Path;
        }
    }
}

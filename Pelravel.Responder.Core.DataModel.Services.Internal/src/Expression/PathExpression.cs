/*
 * Holds a path with an optional suffix and compares by value, relying on the Equals and
 * GetHashCode of Path and PathSuffix. Equal instances hash alike, so they work as dictionary keys.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathExpression : IPathExpression
    {
        public PathExpression(Path path, PathSuffix pathSuffix)
        {
            _path = path;
            _pathSuffix = pathSuffix;
        }

        private readonly Path _path;
        public Path Path => _path;

        private readonly PathSuffix _pathSuffix;
        public PathSuffix PathSuffix => _pathSuffix;

        protected bool Equals(PathExpression other)
        {
            return Equals(_path, other._path) && Equals(_pathSuffix, other._pathSuffix);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so a subclass instance never equals a plain
            // PathExpression.
            if (obj.GetType() != GetType()) return false;
            return Equals((PathExpression)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null part contributes 0. Multiplying the path hash by 397 before the XOR makes
                // swapped hashes give different results, and unchecked lets the multiplication
                // wrap on overflow.
                return ((_path != null ? _path.GetHashCode() : 0) * 397) ^ (_pathSuffix != null ? _pathSuffix.GetHashCode() : 0);
            }
        }
    }
}

/*
 * Value object pairing a Path with a PathSuffix. Equals and GetHashCode both use the same two
 * fields, so equal objects always produce equal hash codes.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Expression
{
    public class PathExpression : IPathExpression
    {
        private readonly Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.Path _path;
        private readonly Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.PathSuffix _pathSuffix;

        public PathExpression(Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.Path path,
            Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.PathSuffix pathSuffix)
        {
            this._path = path;
            this._pathSuffix = pathSuffix;
        }

        public Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.Path Path => this._path;

        public Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression.PathSuffix PathSuffix => this._pathSuffix;

        protected bool Equals(PathExpression other)
        {
            // Static object.Equals handles nulls: two null parts compare equal, and otherwise the
            // part's own Equals decides.
            return Equals(this._path, other._path) && Equals(this._pathSuffix, other._pathSuffix);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Compares exact runtime types, so a subclass instance never equals a plain
            // PathExpression, even with the same parts.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((PathExpression)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing in a
            // checked build; a null part contributes 0.
            unchecked
            {
                return ((this._path != null ? this._path.GetHashCode() : 0) * 397)
                       ^ (this._pathSuffix != null ? this._pathSuffix.GetHashCode() : 0);
            }
        }
    }
}

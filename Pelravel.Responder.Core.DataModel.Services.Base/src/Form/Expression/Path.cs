/*
 * Sequence of components addressing a field in form expressions; two paths are equal when their
 * components match in the same order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression
{
    public class Path
    {
        public Path(IReadOnlyList<PathComponent> components)
        {
            Components = components;
        }

        public IReadOnlyList<PathComponent> Components { get; }

        /// <summary>
        /// True for a path with no components.
        /// </summary>
        public bool IsEmpty => !Components.Any();

        protected bool Equals(Path other)
        {
            return Components.SequenceEqual(other.Components);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so a subclass instance never equals a plain Path
            // even with the same components.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Path) obj);
        }

        public override int GetHashCode()
        {
            if (Components == null)
            {
                return 0;
            }

            return Components.Aggregate(17, (hash, component) => unchecked(hash * 31 + (component?.GetHashCode() ?? 0)));
        }
    }
}

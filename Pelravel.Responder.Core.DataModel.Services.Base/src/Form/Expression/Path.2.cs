/*
 * Holds an ordered list of PathComponent values and gives it value equality: paths are equal when
 * they have the same runtime type and equal components in the same order.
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

        public bool IsEmpty => !Components.Any();

        // IMPLEMENTATION FOR EQUALITY MEMBERS
        
        protected bool Equals(Path other)
        {
            return Components.SequenceEqual(other.Components);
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

            // Demands the exact runtime type, so a subclass never equals a plain Path even with
            // matching components.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Path)obj);
        }

        public override int GetHashCode()
        {
            if (Components == null)
            {
                return 0;
            }
                
            // Folds the hashes in order, and a null component adds 0. For example, component
            // hashes 5 then 7 give 17*31+5=532, then 532*31+7=16499. An empty path gives 17, and
            // unchecked lets overflow wrap.
            return Components.Aggregate(17, (hash, component) => unchecked(hash * 31 + (component?.GetHashCode() ?? 0)));
        }
    }
}

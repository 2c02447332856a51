/*
 * One step of a field path: the root, the parent, the current node, or a named field. The three
 * positional steps are shared instances with no field name, while ForField creates a new component
 * each time, and components are compared by type and name.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression
{
    public class PathComponent
    {
        public static readonly PathComponent Root = new PathComponent(ComponentType.Root);
        public static readonly PathComponent Parent = new PathComponent(ComponentType.Parent);
        public static readonly PathComponent Current = new PathComponent(ComponentType.Current);

        public static PathComponent ForField(string fieldName) => new PathComponent(ComponentType.Field, fieldName);

        private PathComponent(ComponentType type, string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        private PathComponent(ComponentType type)
        {
            Type = type;
        }

        public ComponentType Type { get; }
        public string FieldName { get; }

        protected bool Equals(PathComponent other)
        {
            // String == is ordinal, so field names that differ only by case are different
            // components.
            return Type == other.Type && FieldName == other.FieldName;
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

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((PathComponent) obj);
        }

        public override int GetHashCode()
        {
            // Hash mixes type and name; for Parent this is 1 * 397 ^ 0 = 397, and Root hashes to
            // 0.
            return ((int) Type * 397) ^ (FieldName != null ? FieldName.GetHashCode() : 0);
        }

        public enum ComponentType
        {
            Root,
            Parent,
            Current,
            Field
        }
    }
}
